<?xml version="1.0" encoding="utf-8"?>
<!-- Individual Register Report: each pupil's lesson and session marks, one row per calendar week. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:variable name="periods" select="//Parameter/@MaxPeriodsPerDay"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameter/@ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameter/@ReportTitle"/></h1>
        <table>
          <tr><th>Attendance year</th><th>Year start</th><th>Year end</th><th>Scope</th><th>View</th><th>Date</th><th>Cells a day</th><th>Key to codes</th><th>Analysis</th><th>Show house</th></tr>
          <xsl:for-each select="//Parameter">
            <tr>
              <td><xsl:value-of select="@YearDesc"/></td>
              <td><xsl:value-of select="@AttYearStart"/></td>
              <td><xsl:value-of select="@AttYearEnd"/></td>
              <td><xsl:value-of select="@ScopeType"/></td>
              <td><xsl:value-of select="@ViewType"/></td>
              <td><xsl:value-of select="@Date"/></td>
              <td><xsl:value-of select="@MaxPeriodsPerDay"/></td>
              <td><xsl:value-of select="@ShowKeyToCodes"/></td>
              <td><xsl:value-of select="@ShowAnalysis"/></td>
              <td><xsl:value-of select="@ShowHouse"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <table>
          <tr><th>Id</th><th>Week</th><th>Year</th><th>Week start</th><th>Week end</th></tr>
          <xsl:for-each select="//CalendarWeeks/calendarWeek">
            <tr>
              <td><xsl:value-of select="@IDAttribute"/></td>
              <td><xsl:value-of select="@WeekNumberAttribute"/></td>
              <td><xsl:value-of select="@YearAttribute"/></td>
              <td><xsl:value-of select="@WeekStartAttribute"/></td>
              <td><xsl:value-of select="@WeekEndAttribute"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Attendees/StudentDetail">
          <h2><xsl:value-of select="@ChosenNameAttribute"/></h2>
          <table>
            <tr><th>Person id</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>Missing marks</th></tr>
            <tr>
              <td><xsl:value-of select="@PersonIDAttribute"/></td>
              <td><xsl:value-of select="@ForenameAttribute"/></td>
              <td><xsl:value-of select="@SurnameAttribute"/></td>
              <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
              <td><xsl:value-of select="@RegGroup"/></td>
              <td><xsl:value-of select="@Missing_Marks"/></td>
            </tr>
          </table>
          <table>
            <tr>
              <th>Week</th>
              <xsl:for-each select="//WeekCols/weekCol[position() mod $periods = 1]">
                <th colspan="{$periods}"><xsl:value-of select="@DayOfWeekNameAttribute"/></th>
              </xsl:for-each>
            </tr>
            <tr>
              <th></th>
              <xsl:for-each select="//WeekCols/weekCol">
                <th><xsl:value-of select="@PeriodColumnNameAttribute"/></th>
              </xsl:for-each>
            </tr>
            <tr>
              <th>Column id</th>
              <xsl:for-each select="//WeekCols/weekCol">
                <th><xsl:value-of select="@IDAttribute"/></th>
              </xsl:for-each>
            </tr>
            <xsl:for-each select="LessonWeekViewMarks/CalendarWeek">
              <tr>
                <td><xsl:value-of select="@WeekStart"/></td>
                <xsl:for-each select="WeekColumn">
                  <td><xsl:value-of select="@AttendanceMark"/><br/><small><xsl:value-of select="@PeriodTypeAttribute"/></small></td>
                </xsl:for-each>
              </tr>
            </xsl:for-each>
          </table>
          <xsl:if test="SessionSummary/Row">
            <table>
              <tr><th>Sessions possible</th><th>Attends</th><th>Authorised</th><th>Unauthorised</th><th>%</th></tr>
              <xsl:for-each select="SessionSummary/Row">
                <tr>
                  <td><xsl:value-of select="@PossibleAttendance"/></td>
                  <td><xsl:value-of select="@Attends"/></td>
                  <td><xsl:value-of select="@Authorised"/></td>
                  <td><xsl:value-of select="@Unauthorised"/></td>
                  <td><xsl:value-of select="@Percent"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:if>
          <xsl:if test="LessonSummary/Row">
            <table>
              <tr><th>Class</th><th>Teacher</th><th>Lessons possible</th><th>Attends</th><th>Authorised</th><th>Unauthorised</th><th>%</th></tr>
              <xsl:for-each select="LessonSummary/Row">
                <tr>
                  <td><xsl:value-of select="@ClassDescription"/></td>
                  <td><xsl:value-of select="@Teacher"/></td>
                  <td><xsl:value-of select="@PossibleAttendance"/></td>
                  <td><xsl:value-of select="@Attends"/></td>
                  <td><xsl:value-of select="@Authorised"/></td>
                  <td><xsl:value-of select="@Unauthorised"/></td>
                  <td><xsl:value-of select="@Percent"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:if>
        </xsl:for-each>
        <xsl:if test="//KeyToCodes">
          <h2>Key to codes</h2>
          <table>
            <tr><th>Code</th><th>Description</th><th>Code</th><th>Description</th><th>Code</th><th>Description</th></tr>
            <xsl:for-each select="//KeyToCodes/Keycode">
              <tr>
                <td><xsl:value-of select="Key1/@code"/></td><td><xsl:value-of select="Key1/@description"/></td>
                <td><xsl:value-of select="Key2/@code"/></td><td><xsl:value-of select="Key2/@description"/></td>
                <td><xsl:value-of select="Key3/@code"/></td><td><xsl:value-of select="Key3/@description"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
