<?xml version="1.0" encoding="utf-8"?>
<!-- Broken Weeks: the pupils whose weeks were broken by absence, per group. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameter/@ReportName"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameter/@ReportName"/></h1>
        <table>
          <tr><th>Period</th><th>Show house</th></tr>
          <tr><td><xsl:value-of select="//Parameter/@Period"/></td><td><xsl:value-of select="//Parameter/@ShowHouse"/></td></tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <xsl:variable name="group" select="@BaseGroupID"/>
          <h2><xsl:value-of select="@BaseGroupDescription"/></h2>
          <table>
            <tr><th>Group id</th><th>Scope</th><th>Value range</th><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupID"/></td><td><xsl:value-of select="@ScopeType"/></td><td><xsl:value-of select="@ValueRange"/></td><td><xsl:value-of select="@MissingMarksMessage"/></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Name</th><th>House</th><th>Reg group</th><th>Broken weeks</th></tr>
            <xsl:for-each select="//BrokenWeek[@BaseGroupID = $group or $group = '0']">
              <tr>
                <td><xsl:value-of select="@PersonId"/></td>
                <td><xsl:value-of select="@FullName"/></td>
                <td><xsl:value-of select="@House"/></td>
                <td><xsl:value-of select="@CurrentReg"/></td>
                <td><xsl:value-of select="@BrokenWeeksCount"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
