<?xml version="1.0" encoding="utf-8"?>
<!-- Manual Entry Register: a register grid per week and group, one column a session, to fill in by hand. -->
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
          <tr><th>From</th><th>To</th><th>Scope</th><th>Key to codes</th></tr>
          <tr><td><xsl:value-of select="//Parameter/@StartDate"/></td><td><xsl:value-of select="//Parameter/@EndDate"/></td><td><xsl:value-of select="//Parameter/@Scope"/></td><td><xsl:value-of select="//Parameter/@ShowKeyToCodes"/></td></tr>
        </table>
        <xsl:for-each select="//Header/Weeks">
          <xsl:variable name="sessions" select="SessionEvents/Sessions"/>
          <h2>Week <xsl:value-of select="@WeekNumber"/> beginning <xsl:value-of select="@WeekBeginning"/></h2>
          <xsl:for-each select="BaseGroup">
          <h3><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h3>
          <table>
            <tr><th>Tutor</th><th>Room</th></tr>
            <tr><td><xsl:value-of select="@Teacher"/></td><td><xsl:value-of select="@Room"/></td></tr>
          </table>
            <table>
              <tr><th>No.</th><th>Name</th><th>Reg</th>
                <xsl:for-each select="$sessions"><th><xsl:value-of select="@Session"/><xsl:text> </xsl:text><xsl:value-of select="@SessionDate"/><xsl:text> </xsl:text><xsl:value-of select="@SessionType"/></th></xsl:for-each>
              </tr>
              <xsl:variable name="groupMarks" select="StudentDetail/Marks/Mark"/>
              <tr><th colspan="3">Session id</th>
                <xsl:for-each select="$sessions"><th><xsl:value-of select="@SessionId"/></th></xsl:for-each>
              </tr>
              <tr><th colspan="3">Register event</th>
                <xsl:for-each select="$sessions">
                  <xsl:variable name="id" select="@SessionId"/>
                  <th><xsl:value-of select="$groupMarks[@SessionId = $id]/@EventInstanceId"/></th>
                </xsl:for-each>
              </tr>
              <xsl:for-each select="StudentDetail">
                <xsl:variable name="marks" select="Marks/Mark"/>
                <tr>
                  <td><xsl:value-of select="@PersonID"/></td>
                  <td><xsl:value-of select="@DisplayName"/></td>
                  <td><xsl:value-of select="@Reg"/></td>
                  <xsl:for-each select="$sessions">
                    <xsl:variable name="id" select="@SessionId"/>
                    <td><xsl:value-of select="$marks[@SessionId = $id]/@AttendanceMark"/></td>
                  </xsl:for-each>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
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
