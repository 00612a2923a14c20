<?xml version="1.0" encoding="utf-8"?>
<!-- Subcode Report: the attendance sub-codes recorded for each pupil, per group. -->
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
          <tr><th>Start date</th><th>End date</th><th>Scope</th></tr>
          <tr><td><xsl:value-of select="//Parameter/@StartDate"/></td><td><xsl:value-of select="//Parameter/@EndDate"/></td><td><xsl:value-of select="//Parameter/@Scope"/></td></tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <xsl:for-each select="StudentDetail">
            <h3><xsl:value-of select="@ChosenNameAttribute"/></h3>
            <table>
              <tr><th>Person id</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th></tr>
              <tr><td><xsl:value-of select="@PersonIDAttribute"/></td><td><xsl:value-of select="@ForenameAttribute"/></td><td><xsl:value-of select="@SurnameAttribute"/></td><td><xsl:value-of select="@LegalSurnameAttribute"/></td><td><xsl:value-of select="@RegGroup"/></td></tr>
            </table>
            <table>
              <tr><th>Date</th><th>Session/period</th><th>Event</th><th>Subcode</th></tr>
              <xsl:for-each select="Subcode">
                <tr>
                  <td><xsl:value-of select="@EventStart"/></td>
                  <td><xsl:value-of select="@Period"/></td>
                  <td><xsl:value-of select="@EventDescription"/></td>
                  <td><xsl:value-of select="@subcode"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
