<?xml version="1.0" encoding="utf-8"?>
<!-- New Absentees Report: per group, the pupils and the lessons they were absent from. -->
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
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Count AEA as present</th><th>Include authorised</th><th>Include unauthorised</th><th>Include post-registration absence</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameters/@StartDate"/></td>
            <td><xsl:value-of select="//Parameters/@EndDate"/></td>
            <td><xsl:value-of select="//Parameters/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameters/@CountAEAas"/></td>
            <td><xsl:value-of select="//Parameters/@IncludeAuthorised"/></td>
            <td><xsl:value-of select="//Parameters/@IncludeUnauthorised"/></td>
            <td><xsl:value-of select="//Parameters/@IncludePostRegAbsence"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/></h2>
          <table>
            <tr><th>Group id</th><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupID"/></td><td><xsl:value-of select="@MissingMarks"/></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>Adno</th><th>Absences</th></tr>
            <xsl:for-each select="StudentDetails">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@ForenameAttribute"/></td>
                <td><xsl:value-of select="@SurnameAttribute"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@AdNo"/></td>
                <td>
                  <table>
                    <tr><th>Column</th><th>Date</th><th>Period</th><th>Period name</th><th>Class</th><th>Mark</th></tr>
                    <xsl:for-each select="Absences">
                      <tr>
                        <td><xsl:value-of select="@Column"/></td>
                        <td><xsl:value-of select="@StartofAbsence"/></td>
                        <td><xsl:value-of select="@PeriodNumber"/></td>
                        <td><xsl:value-of select="@PeriodName"/></td>
                        <td><xsl:value-of select="@Class"/></td>
                        <td><xsl:value-of select="@Mark"/></td>
                      </tr>
                    </xsl:for-each>
                  </table>
                </td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
