<?xml version="1.0" encoding="utf-8"?>
<!-- Compare Marks by Column: each pupil's mark in the left and the right register column, per group. -->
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
          <tr><th>Date</th><th>Scope</th><th>Filter</th><th>Column 1</th><th>Column 2</th></tr>
          <xsl:for-each select="//Parameters">
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@ScopeType"/></td><td><xsl:value-of select="@Filter"/></td><td><xsl:value-of select="@ColumnLeft"/></td><td><xsl:value-of select="@ColumnRight"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@Id"/>)</h2>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>Column 1</th><th>Column 2</th></tr>
            <xsl:for-each select="StudentDetails">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@ForenameAttribute"/></td>
                <td><xsl:value-of select="@SurnameAttribute"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="LeftMark/@Mark"/></td>
                <td><xsl:value-of select="RightMark/@Mark"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
