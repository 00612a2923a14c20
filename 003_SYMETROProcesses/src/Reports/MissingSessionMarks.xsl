<?xml version="1.0" encoding="utf-8"?>
<!-- Missing Session Marks: the pupils with missing session marks and the sessions they lack, per group or for the chosen pupils. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:variable name="house" select="//Header/ShowHouseName = 'T'"/>
  <xsl:template match="/">
    <xsl:variable name="h" select="//Header"/>
    <html>
      <head>
        <title><xsl:value-of select="$h/ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="$h/ReportTitle"/></h1>
        <table>
          <tr><th>From</th><th>To</th><th>Scope</th><th>Scope description</th><th>Missing marks</th><th>Count</th><th>Show house</th></tr>
          <tr>
            <td><xsl:value-of select="$h/Period/Start"/></td>
            <td><xsl:value-of select="$h/Period/End"/></td>
            <td><xsl:value-of select="$h/SelectedScope"/></td>
            <td><xsl:value-of select="$h/SelectedScopeDescription"/></td>
            <td><xsl:value-of select="$h/ValueRange"/></td>
            <td><xsl:value-of select="$h/Count"/></td>
            <td><xsl:value-of select="$h/ShowHouseName"/></td>
          </tr>
        </table>
        <xsl:for-each select="$h/Groups/Group">
          <h2><xsl:value-of select="GroupName"/></h2>
          <xsl:call-template name="pupils"/>
        </xsl:for-each>
        <xsl:for-each select="$h[PupilInformation]">
          <xsl:call-template name="pupils"/>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
  <xsl:template name="pupils">
    <table>
      <tr><th>Name</th><xsl:if test="$house"><th>House</th></xsl:if><th>Reg group</th><th>Missing marks</th><th>Sessions</th></tr>
      <xsl:for-each select="PupilInformation">
        <tr>
          <td><xsl:value-of select="FullName"/></td>
          <xsl:if test="$house"><td><xsl:value-of select="HouseName"/></td></xsl:if>
          <td><xsl:value-of select="YearReg"/></td>
          <td><xsl:value-of select="TotalMissingMarks"/></td>
          <td><xsl:for-each select="MissingSessionDetails/Session"><xsl:value-of select="."/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
