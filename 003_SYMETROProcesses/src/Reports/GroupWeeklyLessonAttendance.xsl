<?xml version="1.0" encoding="utf-8"?>
<!-- Group Weekly Lesson Attendance: each group's lesson attendance in every week, with the week totals. -->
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
          <tr><th>Weeks beginning</th><th>to</th><th>Count AEA as present</th><th>Show totals as</th><th>Missing marks</th></tr>
          <xsl:for-each select="//Parameters">
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@EndDate"/></td><td><xsl:value-of select="@CountAEAas"/></td><td><xsl:value-of select="@ShowTotals"/></td><td><xsl:value-of select="@MissingMarks"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:variable name="weeks" select="//Header/WeekBegining/Column"/>
        <table>
          <tr>
            <th>Group</th>
            <xsl:for-each select="$weeks"><th colspan="3">Week <xsl:value-of select="@Id"/>: <xsl:value-of select="@WeekStart"/></th></xsl:for-each>
          </tr>
          <tr>
            <th></th>
            <xsl:for-each select="$weeks"><th>Possible</th><th>Present</th><th>%</th></xsl:for-each>
          </tr>
          <xsl:for-each select="//AnalysisDetails/AnalysisDetail[not(@GroupName = preceding-sibling::AnalysisDetail/@GroupName)]">
            <xsl:variable name="group" select="@GroupName"/>
            <tr>
              <td><xsl:value-of select="$group"/></td>
              <xsl:for-each select="$weeks">
                <xsl:variable name="week" select="@WeekStart"/>
                <xsl:variable name="detail" select="//AnalysisDetails/AnalysisDetail[@GroupName = $group and @EventStart = $week]"/>
                <td><xsl:value-of select="$detail/@Possible"/></td><td><xsl:value-of select="$detail/@Present"/></td><td><xsl:value-of select="$detail/@Percent"/></td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
          <tr>
            <th>All groups</th>
            <xsl:for-each select="$weeks"><td><xsl:value-of select="@WeekPossible"/></td><td><xsl:value-of select="@WeekPresent"/></td><td><xsl:value-of select="@WeekPercent"/></td></xsl:for-each>
          </tr>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
