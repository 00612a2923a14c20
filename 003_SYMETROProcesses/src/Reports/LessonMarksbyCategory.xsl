<?xml version="1.0" encoding="utf-8"?>
<!-- Lesson Marks by Category: each group's lesson marks per attendance category, its totals and its pupils. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameter/@ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameter/@ReportTitle"/></h1>
        <xsl:for-each select="//Parameter">
          <table>
            <tr><th>From</th><th>To</th><th>Scope</th><th>Count AEA as present</th><th>Show data as numbers</th></tr>
            <tr><td><xsl:value-of select="@FromDate"/></td><td><xsl:value-of select="@ToDate"/></td><td><xsl:value-of select="@Scope"/></td><td><xsl:value-of select="@CountAEAAs"/></td><td><xsl:value-of select="@ShowDataAsNumbers"/></td></tr>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//Categorys/Category">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Scope</th><th>Pupils</th><th>% attended</th><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@Scope"/></td><td><xsl:value-of select="@PersonCount"/></td><td><xsl:value-of select="@PercentAttend"/></td><td><xsl:value-of select="@MissingMarkCount"/></td></tr>
          </table>
          <table>
            <tr><th>Name</th><th>Forename</th><th>Surname</th><th>Reg group</th><th>% attended</th><th>Present</th><th>%</th><th>AEA</th><th>%</th><th>Authorised</th><th>%</th><th>Unauthorised</th><th>%</th><th>Possible</th><th>%</th><th>Late</th><th>%</th></tr>
            <xsl:for-each select="GroupStudent">
              <tr>
                <td><xsl:value-of select="@DisplayName"/></td>
                <td><xsl:value-of select="@Forename"/></td>
                <td><xsl:value-of select="@Surname"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@PercentAttend"/></td>
                <td><xsl:value-of select="@PresentCount"/></td><td><xsl:value-of select="@PercentPresentCount"/></td>
                <td><xsl:value-of select="@AEACount"/></td><td><xsl:value-of select="@PercentAEACount"/></td>
                <td><xsl:value-of select="@AuthorisedCount"/></td><td><xsl:value-of select="@PercentAuthorisedCount"/></td>
                <td><xsl:value-of select="@UnauthorisedCount"/></td><td><xsl:value-of select="@PercentUnauthorisedCount"/></td>
                <td><xsl:value-of select="@PossibleCount"/></td><td><xsl:value-of select="@PercentPossibleCount"/></td>
                <td><xsl:value-of select="@LateCount"/></td><td><xsl:value-of select="@PercentLateCount"/></td>
              </tr>
            </xsl:for-each>
            <tr>
              <th>Total</th><td></td><td></td><td></td><td></td>
              <td><xsl:value-of select="@TotalPresentCount"/></td><td><xsl:value-of select="@TotalPercentPresentCount"/></td>
              <td><xsl:value-of select="@TotalAEACount"/></td><td><xsl:value-of select="@TotalPercentAEACount"/></td>
              <td><xsl:value-of select="@TotalAuthorisedCount"/></td><td><xsl:value-of select="@TotalPercentAuthorisedCount"/></td>
              <td><xsl:value-of select="@TotalUnauthorisedCount"/></td><td><xsl:value-of select="@TotalPercentUnauthorisedCount"/></td>
              <td><xsl:value-of select="@TotalPossibleCount"/></td><td><xsl:value-of select="@TotalPercentPossibleCount"/></td>
              <td><xsl:value-of select="@TotalLateMarkCount"/></td><td><xsl:value-of select="@TotalPercentLateMarkCount"/></td>
            </tr>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
