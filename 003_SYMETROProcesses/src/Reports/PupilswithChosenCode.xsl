<?xml version="1.0" encoding="utf-8"?>
<!-- Pupils with Chosen Code: the pupils with the chosen codes for the chosen number of sessions, per group. -->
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
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Sessions</th><th>Code category</th><th>Show house</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameter/@StartDate"/></td>
            <td><xsl:value-of select="//Parameter/@EndDate"/></td>
            <td><xsl:value-of select="//Parameter/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameter/@ValueRange"/></td>
            <td><xsl:value-of select="//Parameter/@CodeCategory"/></td>
            <td><xsl:value-of select="//Parameter/@ShowHouse"/></td>
          </tr>
        </table>
        <table>
          <tr><th>Code</th><th>Description</th></tr>
          <xsl:for-each select="//Parameter/Codes/Code">
            <tr><td><xsl:value-of select="@Code"/></td><td><xsl:value-of select="@Description"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/></h2>
          <table>
            <tr><th>Group id</th><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupID"/></td><td><xsl:for-each select="MissingMarks"><xsl:value-of select="@MissingMark"/></xsl:for-each></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Reg group</th><th>House</th><th>Sessions</th></tr>
            <xsl:for-each select="StudentDetails">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@DisplayNameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <td><xsl:value-of select="@Totals"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
