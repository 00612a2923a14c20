<?xml version="1.0" encoding="utf-8"?>
<!-- Group Analysis by Attendance Category, sessions: per group the sessions present, AEA, authorised and unauthorised, with the grand totals; boys and girls apart when asked. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameters/@ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameters/@ReportTitle"/></h1>
        <table>
          <tr><th>From</th><th>To</th><th>Scope</th><th>Groups</th><th>Born from</th><th>Born to</th><th>Boys and girls apart</th><th>As numbers</th></tr>
          <xsl:for-each select="//Parameters">
            <tr>
              <td><xsl:value-of select="@FromDate"/></td>
              <td><xsl:value-of select="@ToDate"/></td>
              <td><xsl:value-of select="@Scope"/></td>
              <td><xsl:value-of select="//SelectedBrowserGroups/@BrowserGroups"/></td>
              <td><xsl:value-of select="@StartDateOfBirth"/></td>
              <td><xsl:value-of select="@EndDateOfBirth"/></td>
              <td><xsl:value-of select="@ShowBoysGirlsSeparate"/></td>
              <td><xsl:value-of select="@ShowDataAsNumbers"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//BaseGroups/GroupType">
          <h2>
            <xsl:choose>
              <xsl:when test="//Parameters/@ShowBoysGirlsSeparate = 'True'"><xsl:value-of select="@Type"/></xsl:when>
              <xsl:otherwise>All pupils</xsl:otherwise>
            </xsl:choose>
          </h2>
          <xsl:if test="not(//Parameters/@ShowBoysGirlsSeparate = 'True')">
            <p>Group type: <xsl:value-of select="@Type"/></p>
          </xsl:if>
          <table>
            <tr>
              <th>Group</th><th>Group id</th><th>Gender</th><th>Possible</th><th>Present</th><th>AEA</th><th>Authorised</th><th>Unauthorised</th>
              <th>% possible</th><th>% present</th><th>% AEA</th><th>% authorised</th><th>% unauthorised</th><th>% attendance</th><th>% late</th>
            </tr>
            <xsl:for-each select="Group">
              <tr>
                <td><xsl:value-of select="@BaseGroupName"/></td>
                <td><xsl:value-of select="@BaseGroupID"/></td>
                <td><xsl:value-of select="@Gender"/></td>
                <td><xsl:value-of select="@Possible"/></td>
                <td><xsl:value-of select="@Present"/></td>
                <td><xsl:value-of select="@AEA"/></td>
                <td><xsl:value-of select="@Authorised"/></td>
                <td><xsl:value-of select="@Unauthorised"/></td>
                <td><xsl:value-of select="@PercentPossible"/></td>
                <td><xsl:value-of select="@PercentPresent"/></td>
                <td><xsl:value-of select="@PercentAEA"/></td>
                <td><xsl:value-of select="@PercentAuthorised"/></td>
                <td><xsl:value-of select="@PercentUnauthorised"/></td>
                <td><xsl:value-of select="@PercentAttend"/></td>
                <td><xsl:value-of select="@PercentLate"/></td>
              </tr>
            </xsl:for-each>
            <xsl:for-each select="GrandTotals">
              <tr>
                <th colspan="3">Total (late: <xsl:value-of select="@TotalLate"/>)</th>
                <th><xsl:value-of select="@TotalPossible"/></th>
                <th><xsl:value-of select="@TotalPresent"/></th>
                <th><xsl:value-of select="@TotalAEA"/></th>
                <th><xsl:value-of select="@TotalAuthorised"/></th>
                <th><xsl:value-of select="@TotalUnauthorised"/></th>
                <th><xsl:value-of select="@TotalPercentPossible"/></th>
                <th><xsl:value-of select="@TotalPercentPresent"/></th>
                <th><xsl:value-of select="@TotalPercentAEA"/></th>
                <th><xsl:value-of select="@TotalPercentAuthorised"/></th>
                <th><xsl:value-of select="@TotalPercentUnauthorised"/></th>
                <th><xsl:value-of select="@TotalPercentAttend"/></th>
                <th><xsl:value-of select="@TotalPercentLate"/></th>
              </tr>
            </xsl:for-each>
          </table>
          <p><xsl:value-of select="MissingMarks/MissingMark/@MissingMarkCount[. != '']"/></p>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
