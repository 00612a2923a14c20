<?xml version="1.0" encoding="utf-8"?>
<!-- Minutes Late Report: each group's pupils with the sessions or lessons they were late for and by how many minutes. -->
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
            <tr><th>From</th><th>To</th><th>Scope</th><th>Sessions</th><th>Lessons</th><th>Subjects</th></tr>
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@EndDate"/></td><td><xsl:value-of select="@Scope"/></td><td><xsl:value-of select="@Sessions"/></td><td><xsl:value-of select="@Lessons"/></td>
              <td><xsl:for-each select="Subjects/Subject"><xsl:value-of select="@SubjectCode"/> (<xsl:value-of select="@Description"/>)<xsl:if test="position() != last()">, </xsl:if></xsl:for-each></td></tr>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>Date</th><th>Session or period</th><th>Register or class</th><th>Minutes late</th></tr>
            <xsl:for-each select="StudentDetail">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@ForenameAttribute"/></td>
                <td><xsl:value-of select="@SurnameAttribute"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td></td><td></td><td></td><td></td>
              </tr>
              <xsl:for-each select="MinutesLate">
                <tr><td></td><td></td><td></td><td></td><td></td><td></td>
                  <td><xsl:value-of select="@EventStart"/></td><td><xsl:value-of select="@Period"/></td><td><xsl:value-of select="@EventDescription"/></td><td><xsl:value-of select="@MinutesLate"/></td></tr>
              </xsl:for-each>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
