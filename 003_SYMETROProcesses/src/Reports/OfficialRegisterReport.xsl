<?xml version="1.0" encoding="utf-8"?>
<!-- Official Register: per group, each pupil's AM and PM marks by day, with the optional totals, history of
     changes and key to codes. Days the weekly pattern does not use (Display = False) are left out of the grid
     and listed under it. -->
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
        <table>
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Key to codes</th><th>Analysis</th><th>History</th><th>Show house</th><th>Changes from N</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameter/@StartDate"/></td>
            <td><xsl:value-of select="//Parameter/@EndDate"/></td>
            <td><xsl:value-of select="//Parameter/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameter/@ShowKeyToCodes"/></td>
            <td><xsl:value-of select="//Parameter/@ShowAnalysis"/></td>
            <td><xsl:value-of select="//Parameter/@ShowHistory"/></td>
            <td><xsl:value-of select="//Parameter/@ShowHouse"/></td>
            <td><xsl:value-of select="//Parameter/@IncludeN"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <xsl:variable name="days" select="Columns/Column[@Display = 'True']"/>
          <h2><xsl:value-of select="@Description"/></h2>
          <table>
            <tr><th>Group id</th><th>Missing marks</th><th>Present sessions</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupID"/></td><td><xsl:value-of select="MissingMarks/@MissingMark"/></td><td><xsl:value-of select="Total/@Count"/></td></tr>
          </table>
          <table>
            <tr>
              <th>Person id</th><th>Name</th><th>Reg group</th><th>House</th>
              <xsl:for-each select="$days"><th><xsl:value-of select="@DisplayDate"/>&#160;<xsl:value-of select="@EventMonth"/></th></xsl:for-each>
              <th>Present AM</th><th>Present PM</th>
            </tr>
            <tr>
              <th colspan="4">Column id</th>
              <xsl:for-each select="$days"><th><xsl:value-of select="@IDAttribute"/></th></xsl:for-each>
              <th colspan="2"></th>
            </tr>
            <tr>
              <th colspan="4">Event start</th>
              <xsl:for-each select="$days"><th><xsl:value-of select="@EventStart"/></th></xsl:for-each>
              <th colspan="2"></th>
            </tr>
            <xsl:for-each select="StudentDetails">
              <xsl:variable name="pupil" select="."/>
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@DisplayNameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <xsl:for-each select="$days">
                  <xsl:variable name="day" select="@EventStart"/>
                  <td><xsl:value-of select="$pupil/Column[@EventStart = $day]/@AttendanceMark"/></td>
                </xsl:for-each>
                <td><xsl:value-of select="Totals/@AMMarkCount"/></td>
                <td><xsl:value-of select="Totals/@PMMarkCount"/></td>
              </tr>
            </xsl:for-each>
            <xsl:if test="CountOfPresentsAM">
              <tr>
                <td colspan="4">Present AM</td>
                <xsl:for-each select="CountOfPresentsAM/Column[@Display = 'True']"><td><xsl:value-of select="@AMMarkCount"/></td></xsl:for-each>
              </tr>
              <tr>
                <td colspan="4">Present PM</td>
                <xsl:for-each select="CountOfPresentsPM/Column[@Display = 'True']"><td><xsl:value-of select="@PMMarkCount"/></td></xsl:for-each>
              </tr>
            </xsl:if>
          </table>
          <xsl:if test="Columns/Column[@Display != 'True']">
            <table>
              <tr><th>Column id</th><th>Event start</th><th>Date</th><th>Month</th><th>Display</th></tr>
              <xsl:for-each select="Columns/Column[@Display != 'True']">
                <tr>
                  <td><xsl:value-of select="@IDAttribute"/></td>
                  <td><xsl:value-of select="@EventStart"/></td>
                  <td><xsl:value-of select="@DisplayDate"/></td>
                  <td><xsl:value-of select="@EventMonth"/></td>
                  <td><xsl:value-of select="@Display"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:if>
          <xsl:if test="History">
            <table>
              <tr><th>Name</th><th>Date</th><th>Session</th><th>Previous mark</th><th>Present mark</th><th>Changed on</th><th>Changed by</th><th>Method</th><th>Reason</th></tr>
              <xsl:for-each select="History/Change">
                <tr>
                  <td><xsl:value-of select="@DisplayNameAttribute"/></td>
                  <td><xsl:value-of select="@HistoryDate"/></td>
                  <td><xsl:value-of select="@AMPM"/></td>
                  <td><xsl:value-of select="@PreviousMark"/></td>
                  <td><xsl:value-of select="@PresentMark"/></td>
                  <td><xsl:value-of select="@ChangeDate"/></td>
                  <td><xsl:value-of select="@ChangeUser"/></td>
                  <td><xsl:value-of select="@Method"/></td>
                  <td><xsl:value-of select="@ReasonForChange"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:if>
        </xsl:for-each>
        <xsl:if test="//KeyToCodes">
          <h2>Key to codes</h2>
          <table>
            <tr><th>Code</th><th>Meaning</th><th>Code</th><th>Meaning</th><th>Code</th><th>Meaning</th></tr>
            <xsl:for-each select="//KeyToCodes/Keycode">
              <tr>
                <xsl:for-each select="Key1 | Key2 | Key3"><td><xsl:value-of select="@code"/></td><td><xsl:value-of select="@description"/></td></xsl:for-each>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
