<?xml version="1.0" encoding="utf-8"?>
<!-- Class Register Report: per class, each pupil's lesson marks under the class's lessons, with supervisors, missing marks and optional totals. -->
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
          <tr><th>From</th><th>To</th><th>Count AEA as present</th><th>Show totals</th><th>Show key to codes</th><th>Show house</th></tr>
          <xsl:for-each select="//Parameter">
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@EndDate"/></td><td><xsl:value-of select="@CountAEA"/></td><td><xsl:value-of select="@ShowTotals"/></td><td><xsl:value-of select="@ShowKeyToCodes"/></td><td><xsl:value-of select="@ShowHouse"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Supervisor</th><th>Missing marks</th></tr>
            <tr>
              <td><xsl:for-each select="Supervisors/Supervisor"><xsl:value-of select="@Title"/><xsl:text> </xsl:text><xsl:value-of select="@Forename"/><xsl:text> </xsl:text><xsl:value-of select="@Surname"/><br/></xsl:for-each></td>
              <td><xsl:value-of select="MissingMarks"/></td>
            </tr>
          </table>
          <table>
            <tr>
              <th>Person id</th><th>Name</th><th>Forename</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>House</th>
              <xsl:for-each select="Columns/Column">
                <th><xsl:value-of select="@IDAttribute"/>: <xsl:value-of select="@EventMonth"/><xsl:text> </xsl:text><xsl:value-of select="@EventStart"/> - <xsl:value-of select="@EventEnd"/> (<xsl:value-of select="@EventInstanceID"/>)</th>
              </xsl:for-each>
              <xsl:if test="//Parameter/@ShowTotals = 'TRUE'"><th>Present</th><th>Possible</th></xsl:if>
            </tr>
            <xsl:for-each select="StudentDetail">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@Forename"/></td>
                <td><xsl:value-of select="@Surname"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <xsl:for-each select="Column"><td><xsl:value-of select="@AttendanceMark"/></td></xsl:for-each>
                <xsl:if test="//Parameter/@ShowTotals = 'TRUE'">
                  <td><xsl:value-of select="TotalMarks/@PresentAttendance"/></td>
                  <td><xsl:value-of select="TotalMarks/@PossibleAttendance"/></td>
                </xsl:if>
              </tr>
            </xsl:for-each>
            <xsl:if test="CountOfPresents">
              <tr>
                <th colspan="7">Present</th>
                <xsl:for-each select="CountOfPresents/Column"><td><xsl:value-of select="@Present"/></td></xsl:for-each>
              </tr>
            </xsl:if>
          </table>
        </xsl:for-each>
        <xsl:if test="//KeyToCodes">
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
