<?xml version="1.0" encoding="utf-8"?>
<!-- Letters Created: the attendance letters made for each group's pupils. -->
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
          <tr><th>From</th><th>To</th></tr>
          <tr><td><xsl:value-of select="//Parameter/@StartDate"/></td><td><xsl:value-of select="//Parameter/@EndDate"/></td></tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Reg group</th><th>Created</th><th>Letter</th><th>Notes</th></tr>
            <xsl:for-each select="Letter">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@NameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@DateCreated"/></td>
                <td><xsl:value-of select="@LetterName"/></td>
                <td><xsl:value-of select="@LetterType"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
