<?xml version="1.0" encoding="utf-8"?>
<!-- Individual Session Summary: each pupil's session summary marks and missing marks, per group. -->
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
          <tr><th>From</th><th>To</th><th>Show house</th><th>Show preferred forename</th></tr>
          <tr><td><xsl:value-of select="//Parameter/@StartSession"/></td><td><xsl:value-of select="//Parameter/@EndSession"/></td><td><xsl:value-of select="//Parameter/@ShowHouse"/></td><td><xsl:value-of select="//Parameter/@ShowPrefferedForename"/></td></tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Chosen name</th><th>Reg group</th><th>House</th>
              <th>Attendances</th><th>%</th><th>Authorised absence</th><th>%</th><th>Unauthorised absence</th><th>%</th><th>Possible</th>
              <th>AEA</th><th>%</th><th>Late before registers closed</th><th>%</th><th>Late after registers closed</th><th>%</th>
              <th>Unexplained absences</th><th>%</th><th>Missing marks</th></tr>
            <xsl:for-each select="StudentDetails">
              <tr>
                <td><xsl:value-of select="@DisplayName"/></td>
                <td><xsl:value-of select="@ForenameAttribute"/></td>
                <td><xsl:value-of select="@SurnameAttribute"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <xsl:for-each select="Summary/*">
                  <td><xsl:value-of select="@Value"/></td>
                  <xsl:if test="name() != 'Possible'"><td><xsl:value-of select="@Percentage"/></td></xsl:if>
                </xsl:for-each>
                <td><xsl:value-of select="MissingMarks/@MissingMark"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
