<?xml version="1.0" encoding="utf-8"?>
<!-- One pupil's lesson marks with their sessions, a row a week. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title>Lesson Marks: Week View</title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1>Lesson Marks: Week View</h1>
        <xsl:for-each select="//StudentDetail">
          <table>
            <tr><th>Person id</th><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th></tr>
            <tr><td><xsl:value-of select="@PersonIDAttribute"/></td><td><xsl:value-of select="@ChosenNameAttribute"/></td><td><xsl:value-of select="@ForenameAttribute"/></td><td><xsl:value-of select="@SurnameAttribute"/></td><td><xsl:value-of select="@LegalSurnameAttribute"/></td></tr>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//Parameter">
          <table>
            <tr><th>Attendance year</th><th>From</th><th>To</th><th>View</th><th>Date</th><th>Chart</th><th>Periods a day</th><th>Lesson comments</th><th>Session comments</th><th>Lesson statutory comments</th><th>Session statutory comments</th></tr>
            <tr><td><xsl:value-of select="@YearDesc"/></td><td><xsl:value-of select="@AttYearStart"/></td><td><xsl:value-of select="@AttYearEnd"/></td><td><xsl:value-of select="@ViewType"/></td><td><xsl:value-of select="@Date"/></td><td><xsl:value-of select="@Chart"/></td><td><xsl:value-of select="@MaxPeriodsPerDay"/></td><td><xsl:value-of select="@ShowLessonComments"/></td><td><xsl:value-of select="@ShowSessionComments"/></td><td><xsl:value-of select="@ShowLessonStatComments"/></td><td><xsl:value-of select="@ShowSessionStatComments"/></td></tr>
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
        <h2>Lesson and session marks</h2>
        <table>
          <tr>
            <th colspan="5"></th>
            <xsl:for-each select="//WeekCols/weekCol"><th><xsl:value-of select="@BandingAttribute"/></th></xsl:for-each>
          </tr>
          <tr>
            <th>Week</th><th>Year</th><th>Week beginning</th><th>Week end</th><th>Row</th>
            <xsl:for-each select="//WeekCols/weekCol"><th><xsl:value-of select="@DayOfWeekNameAttribute"/><xsl:text> </xsl:text><xsl:value-of select="@PeriodColumnNameAttribute"/> (<xsl:value-of select="@IDAttribute"/>)</th></xsl:for-each>
          </tr>
          <xsl:for-each select="//CalendarWeeks/calendarWeek">
            <xsl:variable name="row" select="@IDAttribute"/>
            <tr>
              <td><xsl:value-of select="@WeekNumberAttribute"/></td><td><xsl:value-of select="@YearAttribute"/></td><td><xsl:value-of select="@WeekStartAttribute"/></td><td><xsl:value-of select="@WeekEndAttribute"/></td><td><xsl:value-of select="$row"/></td>
              <xsl:for-each select="//WeekCols/weekCol">
                <xsl:variable name="column" select="@IDAttribute"/>
                <td>
                  <xsl:for-each select="//LessonWeekView[@RowIDAttribute = $row and @ColumnIDAttribute = $column]">
                    <xsl:value-of select="@AttendanceMark"/><xsl:text> </xsl:text><xsl:value-of select="@PeriodTypeAttribute"/> (<xsl:value-of select="@IDAttribute"/>), <xsl:value-of select="@MinutesLate"/> minutes late<xsl:if test="@SubCode != ''">, <xsl:value-of select="@SubCode"/><xsl:text> </xsl:text><xsl:value-of select="@SubCodeDesc"/></xsl:if><xsl:if test="@Comments != ''">, <xsl:value-of select="@Comments"/></xsl:if><xsl:if test="@StatComments != ''">, <xsl:value-of select="@StatComments"/></xsl:if>
                  </xsl:for-each>
                </td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:if test="//LessonComment/Row">
          <h2>Lesson comments</h2>
          <table>
            <tr><th>Period</th><th>Class</th><th>Teacher</th><th>Comment</th></tr>
            <xsl:for-each select="//LessonComment/Row">
              <tr><td><xsl:value-of select="@Period"/></td><td><xsl:value-of select="@Class"/></td><td><xsl:value-of select="@Teacher"/></td><td><xsl:value-of select="@Comment"/></td></tr>
            </xsl:for-each>
          </table>
        </xsl:if>
        <xsl:if test="//LessonStatComment/Row">
          <h2>Lesson statutory comments</h2>
          <table>
            <tr><th>Period</th><th>Class</th><th>Teacher</th><th>Statutory comment</th></tr>
            <xsl:for-each select="//LessonStatComment/Row">
              <tr><td><xsl:value-of select="@Period"/></td><td><xsl:value-of select="@Class"/></td><td><xsl:value-of select="@Teacher"/></td><td><xsl:value-of select="@StatComment"/></td></tr>
            </xsl:for-each>
          </table>
        </xsl:if>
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
