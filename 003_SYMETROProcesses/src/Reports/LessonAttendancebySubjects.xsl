<?xml version="1.0" encoding="utf-8"?>
<!-- Lesson Attendance by Subjects: each group's pupils with their attendance percentage per subject, overall, and the group's totals. -->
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
            <tr><th>From</th><th>To</th><th>Scope</th><th>Count AEA as present</th><th>Show house</th></tr>
            <tr><td><xsl:value-of select="@AttYearStart"/></td><td><xsl:value-of select="@AttYearEnd"/></td><td><xsl:value-of select="@ScopeType"/></td><td><xsl:value-of select="@CountAEAasPresent"/></td><td><xsl:value-of select="@ShowHouse"/></td></tr>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="MissingMarks"/></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>House</th>
              <xsl:for-each select="Subjects/Subject"><th><xsl:value-of select="@Description"/> (<xsl:value-of select="@Code"/>)</th></xsl:for-each>
              <th>Overall %</th></tr>
            <xsl:for-each select="Attendees/StudentDetail">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@ForenameAttribute"/></td>
                <td><xsl:value-of select="@SurnameAttribute"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <xsl:for-each select="Marks/Mark"><td><xsl:value-of select="@SubjectCode"/>: <xsl:value-of select="@Percentage"/></td></xsl:for-each>
                <td><xsl:value-of select="OverallPercentage/@Percentage"/></td>
              </tr>
            </xsl:for-each>
            <tr><th>Total</th><td></td><td></td><td></td><td></td><td></td><td></td>
              <xsl:for-each select="Subjects/Subject"><td><xsl:value-of select="@Total"/></td></xsl:for-each>
              <td><xsl:value-of select="@TotalPercentage"/></td></tr>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
