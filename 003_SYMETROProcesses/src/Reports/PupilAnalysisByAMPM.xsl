<?xml version="1.0" encoding="utf-8"?>
<!-- Pupil Analysis by AM/PM: per group, each pupil's AM and PM marks by category (numbers or percentages),
     with the group's AM and PM totals and missing marks. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template name="marks">
    <xsl:param name="m"/>
    <td><xsl:value-of select="$m/Present"/></td>
    <td><xsl:value-of select="$m/AEA"/></td>
    <td><xsl:value-of select="$m/AuthorisedAbsences"/></td>
    <td><xsl:value-of select="$m/UnauthorisedAbsences"/></td>
    <td><xsl:value-of select="$m/Possible"/></td>
    <td><xsl:value-of select="$m/PercAttended"/></td>
    <td><xsl:value-of select="$m/MissingMarks"/></td>
  </xsl:template>
  <xsl:template name="table">
    <xsl:param name="pupils"/>
    <xsl:param name="totals"/>
    <table>
      <tr><th rowspan="2">Name</th><th rowspan="2">House</th><th rowspan="2">Reg group</th><th colspan="7">AM</th><th colspan="7">PM</th></tr>
      <tr>
        <th>Present</th><th>AEA</th><th>Authorised</th><th>Unauthorised</th><th>Possible</th><th>% attended</th><th>Missing</th>
        <th>Present</th><th>AEA</th><th>Authorised</th><th>Unauthorised</th><th>Possible</th><th>% attended</th><th>Missing</th>
      </tr>
      <xsl:for-each select="$pupils">
        <tr>
          <td><xsl:value-of select="FullName"/></td>
          <td><xsl:value-of select="HouseName"/></td>
          <td><xsl:value-of select="YearReg"/></td>
          <xsl:call-template name="marks"><xsl:with-param name="m" select="PupilAMMarks"/></xsl:call-template>
          <xsl:call-template name="marks"><xsl:with-param name="m" select="PupilPMMarks"/></xsl:call-template>
        </tr>
      </xsl:for-each>
      <tr>
        <td colspan="3">Total</td>
        <xsl:call-template name="marks"><xsl:with-param name="m" select="$totals/GroupAMTotals"/></xsl:call-template>
        <xsl:call-template name="marks"><xsl:with-param name="m" select="$totals/GroupPMTotals"/></xsl:call-template>
      </tr>
    </table>
  </xsl:template>
  <xsl:template match="/">
    <xsl:variable name="p" select="//Parameters"/>
    <html>
      <head>
        <title><xsl:value-of select="$p/ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="$p/ReportTitle"/></h1>
        <table>
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Scope code</th><th>Numbers (not percentages)</th><th>Show house</th><th>Missing marks</th></tr>
          <tr>
            <td><xsl:value-of select="$p/Period/Start"/></td>
            <td><xsl:value-of select="$p/Period/End"/></td>
            <td><xsl:value-of select="$p/SelectedScopeDescription"/></td>
            <td><xsl:value-of select="$p/SelectedScope"/></td>
            <td><xsl:value-of select="$p/ShowDataAs"/></td>
            <td><xsl:value-of select="$p/ShowHouseName"/></td>
            <td><xsl:value-of select="$p/PupilMissingMarks"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/Groups/Group">
          <h2><xsl:value-of select="GroupName"/></h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="TotalMissingMarks"/></td></tr>
          </table>
          <xsl:call-template name="table">
            <xsl:with-param name="pupils" select="PupilInformation"/>
            <xsl:with-param name="totals" select="."/>
          </xsl:call-template>
        </xsl:for-each>
        <xsl:if test="//Header/PupilInformation">
          <xsl:call-template name="table">
            <xsl:with-param name="pupils" select="//Header/PupilInformation"/>
            <xsl:with-param name="totals" select="//Header"/>
          </xsl:call-template>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
