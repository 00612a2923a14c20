<?xml version="1.0" encoding="utf-8"?>
<!-- Individual Session Summary in English and Welsh: each pupil's session summary marks and missing marks, per group. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameter/@ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameter/@ReportTitle"/> / Crynodeb Sesiwn Unigol</h1>
        <table>
          <tr><th>From / O</th><th>To / I</th><th>Show house / Dangos tŷ</th><th>Show preferred forename / Dangos enw cyntaf dewisol</th></tr>
          <tr><td><xsl:value-of select="//Parameter/@StartSession"/></td><td><xsl:value-of select="//Parameter/@EndSession"/></td><td><xsl:value-of select="//Parameter/@ShowHouse"/></td><td><xsl:value-of select="//Parameter/@ShowPrefferedForename"/></td></tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Name / Enw</th><th>Forename / Enw cyntaf</th><th>Surname / Cyfenw</th><th>Legal surname / Cyfenw cyfreithiol</th><th>Chosen name / Enw dewisol</th><th>Reg group / Grŵp cofrestru</th><th>House / Tŷ</th>
              <th>Attendances / Presenoldeb</th><th>%</th><th>Authorised absence / Absenoldeb awdurdodedig</th><th>%</th><th>Unauthorised absence / Absenoldeb anawdurdodedig</th><th>%</th><th>Possible / Posibl</th>
              <th>AEA / GAC</th><th>%</th><th>Late before registers closed / Hwyr cyn cau cofrestrau</th><th>%</th><th>Late after registers closed / Hwyr ar ôl cau cofrestrau</th><th>%</th>
              <th>Unexplained absences / Absenoldebau heb esboniad</th><th>%</th><th>Missing marks / Marciau coll</th></tr>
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
