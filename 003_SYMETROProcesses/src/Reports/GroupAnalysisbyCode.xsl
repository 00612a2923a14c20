<?xml version="1.0" encoding="utf-8"?>
<!-- Group Analysis by Code: per group, the sessions possible, attended and not required and the sessions of each code; boys and girls apart when asked. -->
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
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Born from</th><th>Born to</th><th>Key to codes</th><th>Boys and girls apart</th><th>Percentages</th><th>Missing marks (boys or all)</th><th>Missing marks (girls)</th><th>Region</th></tr>
          <xsl:for-each select="//Parameters">
            <tr>
              <td><xsl:value-of select="@StartDate"/></td>
              <td><xsl:value-of select="@EndDate"/></td>
              <td><xsl:value-of select="@ScopeType"/></td>
              <td><xsl:value-of select="@StartDateOfBirth"/></td>
              <td><xsl:value-of select="@EndDateOfBirth"/></td>
              <td><xsl:value-of select="@ShowKeyToCodes"/></td>
              <td><xsl:value-of select="@ShowGirlsandBoysSeperately"/></td>
              <td><xsl:value-of select="@ShowPercentages"/></td>
              <td><xsl:value-of select="@MissingMarksMale"/></td>
              <td><xsl:value-of select="@MissingMarksFemale"/></td>
              <td><xsl:value-of select="@RegionCode"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/GroupsMale | //Header/GroupsFemale">
          <h2>
            <xsl:choose>
              <xsl:when test="name() = 'GroupsFemale'">Girls</xsl:when>
              <xsl:when test="//Parameters/@ShowGirlsandBoysSeperately = 'True'">Boys</xsl:when>
              <xsl:otherwise>All pupils</xsl:otherwise>
            </xsl:choose>
          </h2>
          <table>
            <tr>
              <th>Group</th><th>Not required</th><th>Possible</th><th>Attended</th>
              <xsl:for-each select="//Header/HeaderCode"><th><xsl:value-of select="@Code"/></th></xsl:for-each>
            </tr>
            <xsl:for-each select="Group">
              <tr>
                <td><xsl:value-of select="@GroupName"/></td>
                <td><xsl:value-of select="GroupPossibleAttendance/@NotRequiredAttendance"/></td>
                <td><xsl:value-of select="GroupPossibleAttendance/@PossibleAttendance"/></td>
                <td><xsl:value-of select="GroupPossibleAttendance/@TotalAttendance"/></td>
                <xsl:for-each select="GroupMark"><td title="{@Code}"><xsl:value-of select="@MarkValue"/></td></xsl:for-each>
              </tr>
            </xsl:for-each>
            <xsl:for-each select="following-sibling::*[1][self::GroupTotalsMale or self::GroupTotalsFemale]">
              <tr>
                <th colspan="4">Totals</th>
                <xsl:for-each select="*"><th title="{@Code}"><xsl:value-of select="@Totals"/></th></xsl:for-each>
              </tr>
            </xsl:for-each>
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
