<?xml version="1.0" encoding="utf-8"?>
<!-- Registers with Missing Marks: the lesson and session registers that lack marks between the chosen periods. -->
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
          <tr><th>Start date</th><th>Start period</th><th>End date</th><th>End period</th><th>Scope</th><th>Missing marks</th><th>Order by</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameters/@StartDate"/></td>
            <td><xsl:value-of select="//Parameters/@StartPeriod"/></td>
            <td><xsl:value-of select="//Parameters/@EndDate"/></td>
            <td><xsl:value-of select="//Parameters/@EndPeriod"/></td>
            <td><xsl:value-of select="//Parameters/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameters/@ValueRange"/></td>
            <td><xsl:value-of select="//Parameters/@OrderBy"/></td>
          </tr>
        </table>
        <table>
          <tr><th>No.</th><th>Date</th><th>Period</th><th>Class</th><th>Teacher</th><th>Room</th><th>Missing marks</th></tr>
          <xsl:for-each select="//Header/MissingMarks/Column">
            <tr>
              <td><xsl:value-of select="@Id"/></td>
              <td><xsl:value-of select="@Date"/></td>
              <td><xsl:value-of select="@PeriodNumber"/></td>
              <td><xsl:value-of select="@Class"/></td>
              <td><xsl:value-of select="@TeacherName"/></td>
              <td><xsl:value-of select="@Room"/></td>
              <td><xsl:value-of select="@MissingMark"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
