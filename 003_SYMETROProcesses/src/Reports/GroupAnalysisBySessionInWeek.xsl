<?xml version="1.0" encoding="utf-8"?>
<!-- Group Analysis by Session in Week: each group's figure for every working session of the week, with the possible sessions and totals. -->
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
          <tr><th>From</th><th>To</th><th>Sessions included</th><th>Show house</th></tr>
          <xsl:for-each select="//Parameter">
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@EndDate"/></td><td><xsl:value-of select="@ScopeSelected"/></td><td><xsl:value-of select="@ShowHouse"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/Type">
          <h2><xsl:value-of select="@Category"/><xsl:text> </xsl:text><xsl:value-of select="@Scope"/></h2>
          <table>
            <tr>
              <th>Group</th>
              <xsl:for-each select="//Days/Day"><th colspan="2"><xsl:value-of select="@Name"/></th></xsl:for-each>
            </tr>
            <tr>
              <th></th>
              <xsl:for-each select="//DayDetails/Day"><th><xsl:value-of select="@AM"/></th><th><xsl:value-of select="@PM"/></th></xsl:for-each>
            </tr>
            <tr>
              <th>Possible</th>
              <xsl:for-each select="//Days/Day"><td><xsl:value-of select="@AM"/></td><td><xsl:value-of select="@PM"/></td></xsl:for-each>
            </tr>
            <xsl:for-each select="Group/Marks">
              <tr>
                <td><xsl:value-of select="@BaseGroup"/></td>
                <xsl:for-each select="GroupMarks/Mark"><td><xsl:value-of select="@AM"/></td><td><xsl:value-of select="@PM"/></td></xsl:for-each>
              </tr>
            </xsl:for-each>
            <xsl:for-each select="TotalMarks">
              <tr>
                <th>Total</th>
                <xsl:for-each select="Mark"><td><xsl:value-of select="@AM"/></td><td><xsl:value-of select="@PM"/></td></xsl:for-each>
              </tr>
            </xsl:for-each>
          </table>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="MissingMarks"/></td></tr>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
