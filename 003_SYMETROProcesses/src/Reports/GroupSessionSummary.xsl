<?xml version="1.0" encoding="utf-8"?>
<!-- Group Session Summary: each group's session attendance, absences, lates and missing marks; girls and boys apart when asked for. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameters/ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameters/ReportTitle"/></h1>
        <table>
          <tr><th>From</th><th>To</th><th>Scope</th><th>Scope code</th><th>Girls and boys apart</th><th>Show house</th></tr>
          <xsl:for-each select="//Parameters">
            <tr><td><xsl:value-of select="Period/Start"/></td><td><xsl:value-of select="Period/End"/></td><td><xsl:value-of select="SelectedScopeDescription"/></td>
              <td><xsl:value-of select="SelectedScope"/></td><td><xsl:value-of select="ShowBoysAndGirlsSeparately"/></td><td><xsl:value-of select="ShowHouseName"/></td></tr>
          </xsl:for-each>
        </table>
        <table>
          <tr><th>Group</th><th>Pupils</th><th>Possible</th><th>Attendances</th><th>%</th><th>AEA</th><th>%</th><th>Authorised</th><th>%</th><th>Unauthorised</th><th>%</th>
            <th>Lates before registers closed</th><th>%</th><th>Lates after registers closed</th><th>%</th><th>Unexplained</th><th>%</th><th>Missing marks</th></tr>
          <xsl:for-each select="//Header/Groups/Group/GroupInformation | //Header/Groups/Group/GirlsInformation | //Header/Groups/Group/BoysInformation">
            <tr>
              <td><xsl:value-of select="../GroupName"/></td>
              <td><xsl:choose><xsl:when test="name() = 'GirlsInformation'">Girls</xsl:when><xsl:when test="name() = 'BoysInformation'">Boys</xsl:when><xsl:otherwise>All</xsl:otherwise></xsl:choose></td>
              <td><xsl:value-of select="Possible"/></td>
              <td><xsl:value-of select="Attendances"/></td><td><xsl:value-of select="AttendancesPercent"/></td>
              <td><xsl:value-of select="AEA"/></td><td><xsl:value-of select="AEAPercent"/></td>
              <td><xsl:value-of select="Authorised"/></td><td><xsl:value-of select="AuthorisedPercent"/></td>
              <td><xsl:value-of select="Unauthorised"/></td><td><xsl:value-of select="UnauthorisedPercent"/></td>
              <td><xsl:value-of select="LatesBefore"/></td><td><xsl:value-of select="LatesBeforePercent"/></td>
              <td><xsl:value-of select="LatesAfter"/></td><td><xsl:value-of select="LatesAfterPercent"/></td>
              <td><xsl:value-of select="Unexplained"/></td><td><xsl:value-of select="UnexplainedPercent"/></td>
              <td><xsl:value-of select="GroupMissingMarks | GirlsMissingMarks | BoysMissingMarks"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
