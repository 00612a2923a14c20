<?xml version="1.0" encoding="utf-8"?>
<!-- Lesson Absence Report: each group's pupils with their lesson absences, the totals per code and the missing-mark note. -->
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
            <tr><th>From</th><th>To</th><th>Count AEA as present</th><th>Post-registration absence</th><th>Absences</th><th>Show period, class and mark</th></tr>
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@EndDate"/></td><td><xsl:value-of select="@CountAEA"/></td><td><xsl:value-of select="@PostRegistration"/></td><td><xsl:value-of select="@IncludeAbsences"/></td><td><xsl:value-of select="@ShowPeriodClsMrk"/></td></tr>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Value range</th><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@ValueRange"/></td><td><xsl:value-of select="MissingMark/@MissingMarks"/></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Reg group</th><th>Period</th><th>Class</th><th>Mark</th></tr>
            <xsl:for-each select="Attendees">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td></td><td></td><td></td>
              </tr>
              <xsl:for-each select="Absence[@Period]">
                <tr><td></td><td></td><td></td><td><xsl:value-of select="@Period"/></td><td><xsl:value-of select="@Class"/></td><td><xsl:value-of select="@Mark"/></td></tr>
              </xsl:for-each>
            </xsl:for-each>
          </table>
          <table>
            <tr><th>Code</th><th>Description</th><th>Total</th></tr>
            <xsl:for-each select="CodeTotal">
              <tr><td><xsl:value-of select="@Code"/></td><td><xsl:value-of select="@Description"/></td><td><xsl:value-of select="@Total"/></td></tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
