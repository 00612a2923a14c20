<?xml version="1.0" encoding="utf-8"?>
<!-- Individual Student's Attendance Summary by Subject: each pupil's lessons per subject and, when asked, sessions. -->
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
        <table>
          <tr><th>Start date</th><th>End date</th><th>Lates</th><th>Sessions</th><th>Count AEA</th></tr>
          <xsl:for-each select="//Parameter">
            <tr>
              <td><xsl:value-of select="@StartDate"/></td>
              <td><xsl:value-of select="@EndDate"/></td>
              <td><xsl:value-of select="@ShowLates"/></td>
              <td><xsl:value-of select="@ShowSession"/></td>
              <td><xsl:value-of select="@CountAEA"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//StudentDetails/StudentDetail">
          <h2><xsl:value-of select="@ChosenNameAttribute"/></h2>
          <table>
            <tr><th>Person id</th><th>Full name</th><th>Legal forename</th><th>Chosen forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th></tr>
            <tr>
              <td><xsl:value-of select="@PersonID"/></td>
              <td><xsl:value-of select="@FullNameAttribute"/></td>
              <td><xsl:value-of select="@LegalForename"/></td>
              <td><xsl:value-of select="@ChosenForename"/></td>
              <td><xsl:value-of select="@Surname"/></td>
              <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
              <td><xsl:value-of select="@RegGroup"/></td>
            </tr>
          </table>
          <table>
            <tr><th>Subject</th><th>Possible</th><th>Present</th><th>%</th><xsl:if test="//Parameter/@ShowLates = 'True'"><th>Lates</th></xsl:if></tr>
            <xsl:for-each select="Lessons/Row">
              <tr>
                <td><xsl:value-of select="@Subject"/></td>
                <td><xsl:value-of select="@Possible"/></td>
                <td><xsl:value-of select="@Present"/></td>
                <td><xsl:value-of select="@Percentage"/></td>
                <xsl:if test="@Lates"><td><xsl:value-of select="@Lates"/></td></xsl:if>
              </tr>
            </xsl:for-each>
          </table>
          <xsl:if test="Sessions">
            <table>
              <tr><th>Session</th><th>Possible</th><th>Present</th><th>%</th><xsl:if test="//Parameter/@ShowLates = 'True'"><th>Lates</th></xsl:if></tr>
              <xsl:for-each select="Sessions/Row">
                <tr>
                  <td><xsl:value-of select="@SessionType"/></td>
                  <td><xsl:value-of select="@Possible"/></td>
                  <td><xsl:value-of select="@Present"/></td>
                  <td><xsl:value-of select="@Percentage"/></td>
                  <xsl:if test="@Lates"><td><xsl:value-of select="@Lates"/></td></xsl:if>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:if>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
