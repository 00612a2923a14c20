<?xml version="1.0" encoding="utf-8"?>
<!-- Group Analysis by AM/PM: each group's AM and PM attendance, then the totals; boys and girls apart when asked for. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:variable name="split" select="//Parameters/@ShowGirlsandBoysSeperately = 'True'"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameters/@Title"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameters/@Title"/></h1>
        <table>
          <tr><th>From</th><th>To</th><th>Scope</th><th>Key to codes</th><th>Boys and girls apart</th><th>Percentages</th><th>Missing marks (boys or all)</th><th>Missing marks (girls)</th></tr>
          <xsl:for-each select="//Parameters">
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@EndDate"/></td><td><xsl:value-of select="@ScopeType"/></td><td><xsl:value-of select="@ShowKeyToCodes"/></td>
              <td><xsl:value-of select="@ShowGirlsandBoysSeperately"/></td><td><xsl:value-of select="@ShowPercentages"/></td><td><xsl:value-of select="@MissingMarksMale"/></td><td><xsl:value-of select="@MissingMarksFemale"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/MarksMale | //Header/MarksFemale">
          <h2>
            <xsl:choose>
              <xsl:when test="not($split)">All pupils</xsl:when>
              <xsl:when test="name() = 'MarksMale'">Boys</xsl:when>
              <xsl:otherwise>Girls</xsl:otherwise>
            </xsl:choose>
          </h2>
          <table>
            <tr><th>Group</th><th>Description</th><th>Session</th><th>Possible</th><th>Present</th><th>AEA</th><th>Authorised</th><th>Unauthorised</th><th>% attendance</th></tr>
            <xsl:for-each select="Group/GroupAM | Group/GroupPM">
              <tr>
                <td><xsl:value-of select="../@GroupName"/></td>
                <td><xsl:value-of select="../@GroupDescription"/></td>
                <td><xsl:value-of select="substring(name(), 6)"/></td>
                <td><xsl:value-of select="@PossibleAttribute"/></td>
                <td><xsl:value-of select="@PresentAttribute"/></td>
                <td><xsl:value-of select="@AEAAttribute"/></td>
                <td><xsl:value-of select="@AuthorisedAttribute"/></td>
                <td><xsl:value-of select="@UnauthorisedAttribute"/></td>
                <td><xsl:value-of select="@PercentAttendanceAttribute"/></td>
              </tr>
            </xsl:for-each>
            <xsl:variable name="totals" select="following-sibling::*[1]"/>
            <xsl:for-each select="$totals/TotalsAM | $totals/TotalsPM">
              <tr>
                <th colspan="2">Total</th>
                <td><xsl:value-of select="substring(name(), 7)"/></td>
                <td><xsl:value-of select="@PosssibleAttendanceAttribute"/></td>
                <td><xsl:value-of select="@PresentAttribute"/></td>
                <td><xsl:value-of select="@AEAAttribute"/></td>
                <td><xsl:value-of select="@AuthorisedAttribute"/></td>
                <td><xsl:value-of select="@UnauthorisedAttribute"/></td>
                <td><xsl:value-of select="@PercentPresentAttribute"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
