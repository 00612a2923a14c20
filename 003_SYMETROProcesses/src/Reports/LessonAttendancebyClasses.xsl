<?xml version="1.0" encoding="utf-8"?>
<!-- Lesson Attendance by Classes: each class's pupils with their attendance per class and overall. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameter/@Title"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameter/@Title"/></h1>
        <xsl:for-each select="//Parameter">
          <table>
            <tr><th>From</th><th>To</th><th>Scope</th><th>Count AEA as present</th><th>Value range</th><th>Minimum</th><th>Maximum</th><th>Show house</th></tr>
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@EndDate"/></td><td><xsl:value-of select="@ScopeType"/></td><td><xsl:value-of select="@CountAEA"/></td><td><xsl:value-of select="@ValueRange"/></td><td><xsl:value-of select="@MinValue"/></td><td><xsl:value-of select="@MaxValue"/></td><td><xsl:value-of select="@ShowHouse"/></td></tr>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@BaseGroupId"/>)</h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="MissingMarks"/></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>House</th><th>Class</th><th>Possible</th><th>Present</th><th>%</th></tr>
            <xsl:for-each select="Attendees/StudentDetail">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@Forename"/></td>
                <td><xsl:value-of select="@Surname"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <td></td><td></td><td></td><td></td>
              </tr>
              <xsl:for-each select="MarkSubjects/MarkSubject">
                <tr><td></td><td></td><td></td><td></td><td></td><td></td><td></td>
                  <td><xsl:value-of select="@ClassName"/></td><td><xsl:value-of select="@PossibleAttendance"/></td><td><xsl:value-of select="@Present"/></td><td><xsl:value-of select="@Percentage"/></td></tr>
              </xsl:for-each>
              <xsl:for-each select="OverallMarks">
                <tr><td></td><td></td><td></td><td></td><td></td><td></td><td></td>
                  <td>Overall</td><td><xsl:value-of select="@OverallPossible"/></td><td><xsl:value-of select="@OverallPresent"/></td><td><xsl:value-of select="@OverallPercent"/></td></tr>
              </xsl:for-each>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
