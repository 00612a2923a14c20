<?xml version="1.0" encoding="utf-8"?>
<!-- Manual Absence Sheet: each group's pupils with the sessions they missed or have no mark for, to explain by hand. -->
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
          <tr><th>Printed</th><th>To</th><th>Scope</th><th>Key to codes</th></tr>
          <tr><td><xsl:value-of select="//Parameter/@StartDate"/></td><td><xsl:value-of select="//Parameter/@EndDate"/></td><td><xsl:value-of select="//Parameter/@Scope"/></td><td><xsl:value-of select="//Parameter/@ShowKeyToCodes"/></td></tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Tutor</th><th>Room</th></tr>
            <tr><td><xsl:value-of select="@Teacher"/></td><td><xsl:value-of select="@Room"/></td></tr>
          </table>
          <table>
            <tr><th>No.</th><th>Name</th><th>Reg</th><th>From</th><th>To</th><th>Event</th><th>Missing mark</th><th>Mark</th></tr>
            <xsl:for-each select="StudentDetail">
              <tr><td><xsl:value-of select="@PersonID"/></td><td><xsl:value-of select="@DisplayName"/></td><td><xsl:value-of select="@Reg"/></td><td></td><td></td><td></td><td></td><td></td></tr>
              <xsl:for-each select="Marks/Mark">
                <tr><td></td><td></td><td></td><td><xsl:value-of select="@From"/></td><td><xsl:value-of select="@To"/></td><td><xsl:value-of select="@EventInstanceId"/></td><td><xsl:value-of select="@IsMissingMark"/></td><td><xsl:value-of select="@DisMark"/></td></tr>
              </xsl:for-each>
            </xsl:for-each>
          </table>
        </xsl:for-each>
        <xsl:if test="//KeyToCodes/Keycode">
          <h2>Key to codes</h2>
          <table>
            <tr><th>Code</th><th>Description</th><th>Code</th><th>Description</th><th>Code</th><th>Description</th></tr>
            <xsl:for-each select="//KeyToCodes/Keycode">
              <tr>
                <td><xsl:value-of select="Key1/@code"/></td><td><xsl:value-of select="Key1/@description"/></td>
                <td><xsl:value-of select="Key2/@code"/></td><td><xsl:value-of select="Key2/@description"/></td>
                <td><xsl:value-of select="Key3/@code"/></td><td><xsl:value-of select="Key3/@description"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
