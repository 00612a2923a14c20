<?xml version="1.0" encoding="utf-8"?>
<!-- Pupil Analysis By Attendance Category (sessions): each group's pupils with their marks per attendance category, as numbers or percentages. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Header/ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Header/ReportTitle"/></h1>
        <xsl:for-each select="//Header">
          <table>
            <tr><th>From</th><th>To</th><th>Scope</th><th>Scope code</th><th>Percentages</th><th>Show house</th></tr>
            <tr><td><xsl:value-of select="Period/Start"/></td><td><xsl:value-of select="Period/End"/></td><td><xsl:value-of select="SelectedScopeDescription"/></td><td><xsl:value-of select="SelectedScope"/></td><td><xsl:value-of select="Percent"/></td><td><xsl:value-of select="ShowHouseName"/></td></tr>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//Header/Groups/Group | //Header[PupilInformation]">
          <h2><xsl:value-of select="GroupName"/></h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="TotalMissingMarks"/></td></tr>
          </table>
          <table>
            <tr><th>Name</th><th>House</th><th>Reg group</th><th>Present</th><th>AEA</th><th>Authorised absences</th><th>Unauthorised absences</th><th>Possible</th><th>% attended</th><th>Missing marks</th></tr>
            <xsl:for-each select="PupilInformation">
              <tr>
                <td><xsl:value-of select="FullName"/></td>
                <td><xsl:value-of select="HouseName"/></td>
                <td><xsl:value-of select="YearReg"/></td>
                <td><xsl:value-of select="Present"/></td>
                <td><xsl:value-of select="AEA"/></td>
                <td><xsl:value-of select="AuthorisedAbsences"/></td>
                <td><xsl:value-of select="UnauthorisedAbsences"/></td>
                <td><xsl:value-of select="Possible"/></td>
                <td><xsl:value-of select="PercAttended"/></td>
                <td><xsl:value-of select="MissingMarks"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
