<?xml version="1.0" encoding="utf-8"?>
<!-- Pupil Analysis by Attendance Code: per group, each pupil's marks for each code used (numbers or
     percentages) with possible, total and not-required sessions, the group's totals and missing marks, and
     the key to codes. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template name="table">
    <xsl:param name="pupils"/>
    <xsl:param name="totals"/>
    <table>
      <tr>
        <th>Name</th><th>House</th><th>Reg group</th>
        <xsl:for-each select="//Header/HeaderCode"><th><xsl:value-of select="Code"/></th></xsl:for-each>
        <th>Possible</th><th>Total</th><th>Not required</th><th>Missing marks</th>
      </tr>
      <xsl:for-each select="$pupils">
        <tr>
          <td><xsl:value-of select="FullName"/></td>
          <td><xsl:value-of select="HouseName"/></td>
          <td><xsl:value-of select="YearReg"/></td>
          <xsl:for-each select="PupilAttendanceCodes/Mark"><td><xsl:value-of select="MarkValue"/></td></xsl:for-each>
          <td><xsl:value-of select="Possible"/></td>
          <td><xsl:value-of select="TotalAttendance"/></td>
          <td><xsl:value-of select="NotRequired"/></td>
          <td><xsl:value-of select="MissingMarks"/></td>
        </tr>
      </xsl:for-each>
      <tr>
        <td colspan="3">Total</td>
        <xsl:for-each select="$totals/Mark"><td><xsl:value-of select="MarkValue"/></td></xsl:for-each>
        <td colspan="4"/>
      </tr>
    </table>
  </xsl:template>
  <xsl:template match="/">
    <xsl:variable name="p" select="//Parameters"/>
    <html>
      <head>
        <title><xsl:value-of select="$p/ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="$p/ReportTitle"/></h1>
        <table>
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Scope code</th><th>Numbers (not percentages)</th><th>Show house</th><th>Key to codes</th><th>Region</th><th>Missing marks</th></tr>
          <tr>
            <td><xsl:value-of select="$p/Period/Start"/></td>
            <td><xsl:value-of select="$p/Period/End"/></td>
            <td><xsl:value-of select="$p/SelectedScopeDescription"/></td>
            <td><xsl:value-of select="$p/SelectedScope"/></td>
            <td><xsl:value-of select="$p/ShowDataAs"/></td>
            <td><xsl:value-of select="$p/ShowHouseName"/></td>
            <td><xsl:value-of select="$p/ShowKeyToCodes"/></td>
            <td><xsl:value-of select="$p/RegionCode"/></td>
            <td><xsl:value-of select="$p/PupilMissingMarks"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/Groups/Group">
          <h2><xsl:value-of select="GroupName"/></h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="MissingMarks"/></td></tr>
          </table>
          <xsl:call-template name="table">
            <xsl:with-param name="pupils" select="PupilInformation"/>
            <xsl:with-param name="totals" select="Totals"/>
          </xsl:call-template>
        </xsl:for-each>
        <xsl:if test="//Header/PupilInformation">
          <xsl:call-template name="table">
            <xsl:with-param name="pupils" select="//Header/PupilInformation"/>
            <xsl:with-param name="totals" select="//Header/Totals"/>
          </xsl:call-template>
        </xsl:if>
        <xsl:if test="//KeyToCodes">
          <h2>Key to codes</h2>
          <table>
            <tr><th>Code</th><th>Meaning</th><th>Code</th><th>Meaning</th><th>Code</th><th>Meaning</th></tr>
            <xsl:for-each select="//KeyToCodes/Keycode">
              <tr>
                <xsl:for-each select="Key1 | Key2 | Key3"><td><xsl:value-of select="Code"/></td><td><xsl:value-of select="Description"/></td></xsl:for-each>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
