<?xml version="1.0" encoding="utf-8"?>
<!-- One pupil's session marks, a row a month and a column a day (AM and PM marks). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title>Session Marks: Month View</title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1>Session Marks: Month View</h1>
        <xsl:for-each select="//StudentDetail">
          <table>
            <tr><th>Person id</th><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th></tr>
            <tr><td><xsl:value-of select="@PersonIDAttribute"/></td><td><xsl:value-of select="@ChosenNameAttribute"/></td><td><xsl:value-of select="@ForenameAttribute"/></td><td><xsl:value-of select="@SurnameAttribute"/></td><td><xsl:value-of select="@LegalSurnameAttribute"/></td></tr>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//Parameter">
          <table>
            <tr><th>Attendance year</th><th>From</th><th>To</th><th>View</th><th>Date</th><th>Chart</th><th>Show days</th><th>Session comments</th><th>Session statutory comments</th></tr>
            <tr><td><xsl:value-of select="@YearDesc"/></td><td><xsl:value-of select="@AttYearStart"/></td><td><xsl:value-of select="@AttYearEnd"/></td><td><xsl:value-of select="@ViewType"/></td><td><xsl:value-of select="@Date"/></td><td><xsl:value-of select="@Chart"/></td><td><xsl:value-of select="//ShowDays/@value"/></td><td><xsl:value-of select="@ShowSessionComments"/></td><td><xsl:value-of select="@ShowSessionStatComments"/></td></tr>
          </table>
        </xsl:for-each>
        <h2>Attendance summary</h2>
        <table>
          <tr><th>Attendance</th><th>Marks</th><th>Percent</th></tr>
          <xsl:for-each select="//Summary/Row">
            <tr><td><xsl:value-of select="@Description"/></td><td><xsl:value-of select="@MarkCount"/></td><td><xsl:value-of select="@Percent"/></td></tr>
          </xsl:for-each>
        </table>
        <h2>Marks</h2>
        <table>
          <tr><th>Code</th><th>Description</th><th>Marks</th><th>Percent</th></tr>
          <xsl:for-each select="//MarkSummary/Row">
            <tr><td><xsl:value-of select="@Code"/></td><td><xsl:value-of select="@Description"/></td><td><xsl:value-of select="@MarkCount"/></td><td><xsl:value-of select="@Percent"/></td></tr>
          </xsl:for-each>
        </table>
        <h2>Attendance by day of the week</h2>
        <table>
          <tr><th>Day</th><th>AM percent</th><th>PM percent</th></tr>
          <xsl:for-each select="//DOWSummary/Row">
            <tr><td><xsl:value-of select="@DayOfWeek"/></td><td><xsl:value-of select="@AMPercent"/></td><td><xsl:value-of select="@PMPercent"/></td></tr>
          </xsl:for-each>
        </table>
        <h2>Session marks by month</h2>
        <table>
          <tr>
            <th>Month</th>
            <xsl:for-each select="//MonthViewColumns/Month"><th><xsl:value-of select="@ColumnText"/> (<xsl:value-of select="@ColumnID"/>)</th></xsl:for-each>
          </tr>
          <xsl:for-each select="//MonthlyView/Row">
            <tr>
              <td><xsl:value-of select="@Month"/></td>
              <xsl:for-each select="Column"><td><xsl:value-of select="@Date"/><xsl:text> </xsl:text><xsl:value-of select="@Mark"/></td></xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
        <h2>Session marks by week</h2>
        <table>
          <tr>
            <th>Week beginning</th>
            <xsl:for-each select="//SessionEvents/Event"><th><xsl:value-of select="@DayName"/><xsl:text> </xsl:text><xsl:value-of select="@SessionType"/> (<xsl:value-of select="@EventID"/>)</th></xsl:for-each>
          </tr>
          <xsl:for-each select="//WeeklyView/Row">
            <tr>
              <td><xsl:value-of select="@WeekBeginning"/></td>
              <xsl:for-each select="Column"><td><xsl:value-of select="."/></td></xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:if test="//SessionComment/Row">
          <h2>Session comments</h2>
          <table>
            <tr><th>Session</th><th>Teacher</th><th>Comment</th></tr>
            <xsl:for-each select="//SessionComment/Row">
              <tr><td><xsl:value-of select="@Session"/></td><td><xsl:value-of select="@Teacher"/></td><td><xsl:value-of select="@Comment"/></td></tr>
            </xsl:for-each>
          </table>
        </xsl:if>
        <xsl:if test="//SessionStatComment/Row">
          <h2>Session statutory comments</h2>
          <table>
            <tr><th>Session</th><th>Teacher</th><th>Statutory comment</th></tr>
            <xsl:for-each select="//SessionStatComment/Row">
              <tr><td><xsl:value-of select="@Session"/></td><td><xsl:value-of select="@Teacher"/></td><td><xsl:value-of select="@StatComment"/></td></tr>
            </xsl:for-each>
          </table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
