<?xml version="1.0" encoding="utf-8"?>
<!-- Periods with Chosen Code: per group, each pupil's number of periods marked with the chosen codes and,
     when asked for, the periods themselves. -->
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
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Value range</th><th>Show periods</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameters/@StartDate"/></td>
            <td><xsl:value-of select="//Parameters/@EndDate"/></td>
            <td><xsl:value-of select="//Parameters/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameters/@ValueRange"/></td>
            <td><xsl:value-of select="//Parameters/@ShowDetails"/></td>
          </tr>
        </table>
        <table>
          <tr><th>Chosen code</th><th>Description</th></tr>
          <xsl:for-each select="//Parameters/Codes/Code">
            <tr><td><xsl:value-of select="@Code"/></td><td><xsl:value-of select="@Description"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/></h2>
          <table>
            <tr><th>Group id</th><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupID"/></td><td><xsl:value-of select="@MissingMarks"/></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>Periods</th><th>Details</th></tr>
            <xsl:for-each select="StudentDetails">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@ForenameAttribute"/></td>
                <td><xsl:value-of select="@SurnameAttribute"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@Totals"/></td>
                <td>
                  <xsl:if test="ChosenMarks">
                    <table>
                      <tr><th>Date</th><th>Period</th><th>Period name</th><th>Class</th><th>Mark</th></tr>
                      <xsl:for-each select="ChosenMarks">
                        <tr>
                          <td><xsl:value-of select="@EventStart"/></td>
                          <td><xsl:value-of select="@PeriodNumber"/></td>
                          <td><xsl:value-of select="@PeriodName"/></td>
                          <td><xsl:value-of select="@ClassName"/></td>
                          <td><xsl:value-of select="@Mark"/></td>
                        </tr>
                      </xsl:for-each>
                    </table>
                  </xsl:if>
                </td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
