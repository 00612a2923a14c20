<?xml version="1.0" encoding="utf-8"?>
<!-- Statutory Explanation Report: the statutory explanations recorded against the chosen codes, per group and pupil. -->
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
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Sessions and lessons</th><th>Supervisor</th><th>Run on</th><th>Run by</th></tr>
          <xsl:for-each select="//Parameter">
            <tr>
              <td><xsl:value-of select="@StartDate"/></td>
              <td><xsl:value-of select="@EndDate"/></td>
              <td><xsl:value-of select="@ScopeType"/></td>
              <td><xsl:value-of select="@SessionsandLessons"/></td>
              <td><xsl:value-of select="@SupervisorName"/></td>
              <td><xsl:value-of select="@Report_Run_date"/></td>
              <td><xsl:value-of select="@Report_Run_By"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <table>
          <tr><th>Code</th><th>Description</th></tr>
          <xsl:for-each select="//Parameter/Codes/Code">
            <tr><td><xsl:value-of select="@Code"/></td><td><xsl:value-of select="@CodeDescription"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <xsl:for-each select="StudentDetails">
            <h3><xsl:value-of select="@ChosenNameAttribute"/></h3>
            <table>
              <tr><th>Person id</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th></tr>
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@Forename"/></td>
                <td><xsl:value-of select="@Surname"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
              </tr>
            </table>
            <table>
              <tr><th>Date</th><th>Session</th><th>Group</th><th>Teacher</th><th>Code</th><th>Statutory explanation</th></tr>
              <xsl:for-each select="Statutory_Explanations">
                <tr>
                  <td><xsl:value-of select="@EventStart"/></td>
                  <td><xsl:value-of select="@PeriodNumber"/></td>
                  <td><xsl:value-of select="@ClassName"/></td>
                  <td><xsl:value-of select="@TeacherName"/></td>
                  <td><xsl:value-of select="@Code"/></td>
                  <td><xsl:value-of select="@Statutory_Explanation"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
