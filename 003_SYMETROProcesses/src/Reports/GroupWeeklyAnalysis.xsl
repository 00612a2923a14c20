<?xml version="1.0" encoding="utf-8"?>
<!-- Group Weekly Analysis: each group's attendance week by week, for all pupils or for girls and boys apart. -->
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
        <table>
          <tr><th>Weeks beginning</th><th>to</th><th>Scope</th><th>Scope code</th><th>Group type</th><th>Boys and girls apart</th><th>Display</th><th>Born from</th><th>Born to</th></tr>
          <xsl:for-each select="//Header">
            <tr><td><xsl:value-of select="Period/Start"/></td><td><xsl:value-of select="Period/End"/></td><td><xsl:value-of select="SelectedScopeDescription"/></td>
              <td><xsl:value-of select="SelectedScope"/></td><td><xsl:value-of select="GroupType"/></td><td><xsl:value-of select="ShowBoysAndGirlsSeparately"/></td>
              <td><xsl:value-of select="DisplayType"/></td><td><xsl:value-of select="StartDateOfBirth"/></td><td><xsl:value-of select="EndDateOfBirth"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Group/Groups">
          <h2><xsl:value-of select="GroupName"/></h2>
          <xsl:for-each select="BaseGroup">
            <h3><xsl:value-of select="@Gender"/> (group <xsl:value-of select="@BaseGroupId"/>, missing marks <xsl:value-of select="@MissingMark"/>)</h3>
            <table>
              <tr><th>Week beginning</th><th>Attendances</th><th>Authorised absences</th><th>Unauthorised absences</th><th>Missing marks</th><th>Possible</th></tr>
              <xsl:for-each select="SubGroup">
                <tr><td><xsl:value-of select="WeekBegining"/></td><td><xsl:value-of select="Attendances"/></td><td><xsl:value-of select="AuthorisedAbsences"/></td>
                  <td><xsl:value-of select="UnauthorisedAbsences"/></td><td><xsl:value-of select="MissingMarks"/></td><td><xsl:value-of select="PossibleAttendance"/></td></tr>
              </xsl:for-each>
              <tr><th colspan="4">Total missing marks</th><td><xsl:value-of select="TotalMissingMarks"/></td><td></td></tr>
            </table>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
