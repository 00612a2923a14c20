<?xml version="1.0" encoding="utf-8"?>
<!-- Full Register Report: every pupil's lesson and session marks, day by day across the date range, per group. -->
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
        <xsl:for-each select="//BaseGroups/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr>
              <th colspan="5"></th>
              <xsl:for-each select="//CalendarDates/CalendarDate">
                <th colspan="{$periods}"><xsl:value-of select="@ID"/>: <xsl:value-of select="@Description"/></th>
              </xsl:for-each>
            </tr>
            <tr>
              <th colspan="5">Day</th>
              <xsl:for-each select="//Columns/Column[position() mod $periods = 1]">
                <th colspan="{$periods}"><xsl:value-of select="@DayOfWeekNameAttribute"/></th>
              </xsl:for-each>
            </tr>
            <tr>
              <th colspan="5">Banding</th>
              <xsl:for-each select="//Columns/Column[position() mod $periods = 1]">
                <th colspan="{$periods}"><xsl:value-of select="@BandingAttribute"/></th>
              </xsl:for-each>
            </tr>
            <tr>
              <th colspan="5">Date</th>
              <xsl:for-each select="StudentDetail[1]/Column[position() mod $periods = 1]">
                <th colspan="{$periods}"><xsl:value-of select="@PeriodDate"/></th>
              </xsl:for-each>
            </tr>
            <tr>
              <th colspan="5">Column id</th>
              <xsl:for-each select="//Columns/Column">
                <th><xsl:value-of select="@IDAttribute"/></th>
              </xsl:for-each>
            </tr>
            <tr>
              <th>Person id</th><th>Name</th><th>Reg group</th><th>House</th><th>Missing marks</th>
              <xsl:for-each select="//Columns/Column">
                <th><xsl:value-of select="@PeriodColumnNameAttribute"/></th>
              </xsl:for-each>
            </tr>
            <xsl:for-each select="StudentDetail">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/> (<xsl:value-of select="@ForenameAttribute"/>, <xsl:value-of select="@SurnameAttribute"/>, <xsl:value-of select="@LegalSurnameAttribute"/>)</td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <td><xsl:value-of select="@Missing_Marks"/></td>
                <xsl:for-each select="Column">
                  <td>
                    <xsl:value-of select="@AttendanceMark"/>
                    <xsl:if test="@PeriodTypeAttribute != '' or @PeriodColumnNameAttribute != ''">
                      <br/><small><xsl:value-of select="@PeriodTypeAttribute"/><xsl:text> </xsl:text><xsl:value-of select="@PeriodColumnNameAttribute"/></small>
                    </xsl:if>
                  </td>
                </xsl:for-each>
              </tr>
            </xsl:for-each>
          </table>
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
