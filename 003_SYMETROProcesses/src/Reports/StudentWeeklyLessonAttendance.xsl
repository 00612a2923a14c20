<?xml version="1.0" encoding="utf-8"?>
<!-- Student Weekly Lesson Attendance: each group's weekly lesson totals, then each pupil's lessons possible, attended and percentage per week. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameters/@Title"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameters/@Title"/></h1>
        <table>
          <tr><th>First week</th><th>Last week</th><th>Scope</th><th>Count AEA as present</th><th>Show totals as</th><th>Show house</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameters/@StartDate"/></td>
            <td><xsl:value-of select="//Parameters/@EndDate"/></td>
            <td><xsl:value-of select="//Parameters/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameters/@CountAEAas"/></td>
            <td><xsl:value-of select="//Parameters/@ShowTotals"/></td>
            <td><xsl:value-of select="//Parameters/@ShowHouse"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@Id"/>)</h2>
          <table>
            <tr><th>Column</th><th>Week beginning</th><th>Possible</th><th>Present</th><th>%</th></tr>
            <xsl:for-each select="WeekBegining/Column">
              <tr>
                <td><xsl:value-of select="@Id"/></td>
                <td><xsl:value-of select="@WeekStart"/></td>
                <td><xsl:value-of select="@WeekPossible"/></td>
                <td><xsl:value-of select="@WeekPresent"/></td>
                <td><xsl:value-of select="@WeekPercent"/></td>
              </tr>
            </xsl:for-each>
          </table>
          <xsl:for-each select="StudentDetails">
            <h3><xsl:value-of select="@ChosenNameAttribute"/></h3>
            <table>
              <tr><th>Person id</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>House</th></tr>
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ForenameAttribute"/></td>
                <td><xsl:value-of select="@SurnameAttribute"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
              </tr>
            </table>
            <table>
              <tr><th>Week beginning</th><th>Possible</th><th>Present</th><th>%</th></tr>
              <xsl:for-each select="AnalysisDetails">
                <tr>
                  <td><xsl:value-of select="@EventStart"/></td>
                  <td><xsl:value-of select="@Possible"/></td>
                  <td><xsl:value-of select="@Present"/></td>
                  <td><xsl:value-of select="@Percent"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
