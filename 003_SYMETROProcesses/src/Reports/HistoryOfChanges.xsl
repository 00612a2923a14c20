<?xml version="1.0" encoding="utf-8"?>
<!-- History of Changes: every change made to a register mark, per group and pupil. -->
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
          <tr><th>Start date</th><th>End date</th><th>Registers</th><th>N marks</th></tr>
          <xsl:for-each select="//Parameter">
            <tr>
              <td><xsl:value-of select="@StartDate"/></td>
              <td><xsl:value-of select="@EndDate"/></td>
              <td><xsl:value-of select="@SessionLesson"/></td>
              <td><xsl:value-of select="@IncludeN"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr>
              <th>Name</th><th>Reg group</th><th>Person id</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Group id</th>
              <th>Register</th><th>Class</th><th>Recorded by</th><th>Previous mark</th><th>New mark</th><th>Changed on</th><th>Changed by</th><th>Method</th><th>Reason</th>
            </tr>
            <xsl:for-each select="History">
              <tr>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@Forename"/></td>
                <td><xsl:value-of select="@Surname"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@BaseGroupID"/></td>
                <td><xsl:value-of select="@RegisterDate"/></td>
                <td><xsl:value-of select="@Class"/></td>
                <td><xsl:value-of select="@RecordedBy"/></td>
                <td><xsl:value-of select="@PreviousMark"/></td>
                <td><xsl:value-of select="@NewMark"/></td>
                <td><xsl:value-of select="@DateOfChange"/></td>
                <td><xsl:value-of select="@ChangedByUser"/></td>
                <td><xsl:value-of select="@Method"/></td>
                <td><xsl:value-of select="@Reason"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
