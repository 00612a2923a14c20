<?xml version="1.0" encoding="utf-8"?>
<!-- Joint Absence Detection, stage 1: the leaders with how many followers share their absences. -->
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
        <h2><xsl:value-of select="//Parameter/@SubTitle"/></h2>
        <xsl:for-each select="//Parameter">
          <table>
            <tr><th>From</th><th>To</th><xsl:if test="@ScopeLeaders"><th>Leaders</th><th>Followers</th></xsl:if><th>Value range</th><th>Absences</th></tr>
            <tr><td><xsl:value-of select="@PeriodStart"/></td><td><xsl:value-of select="@PeriodEnd"/></td><xsl:if test="@ScopeLeaders"><td><xsl:value-of select="@ScopeLeaders"/></td><td><xsl:value-of select="@ScopeFollowers"/></td></xsl:if><td><xsl:value-of select="@ValueRange"/></td><td><xsl:value-of select="@IncludeAbsences"/></td></tr>
          </table>
        </xsl:for-each>
        <table>
          <tr><th>Person id</th><th>Adm no</th><th>Name</th><th>Reg group</th><th>Absences</th><th>Names in common</th><th>Most sessions in common</th></tr>
          <xsl:for-each select="//Attendees/Attendee">
            <tr>
              <td><xsl:value-of select="@PersonID"/></td>
              <td><xsl:value-of select="@AdNo"/></td>
              <td><xsl:value-of select="@Name"/></td>
              <td><xsl:value-of select="@Reg"/></td>
              <td><xsl:value-of select="@Absences"/></td>
              <td><xsl:value-of select="@NamesInCommon"/></td>
              <td><xsl:value-of select="@MaxNoOfSessions"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
