<?xml version="1.0" encoding="utf-8"?>
<!-- Pupil Analysis by Session in Week: each pupil's marks for each session of the week, per group, with the group's totals. -->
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
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Sessions</th><th>Show house</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameter/@StartDate"/></td>
            <td><xsl:value-of select="//Parameter/@EndDate"/></td>
            <td><xsl:value-of select="//Parameter/@Scope"/></td>
            <td><xsl:value-of select="//Parameter/@ScopeSelected"/></td>
            <td><xsl:value-of select="//Parameter/@ShowHouse"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/></h2>
          <table>
            <tr><th>Group id</th><th>Scope</th><th>Sessions</th><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupId"/></td><td><xsl:value-of select="@ScopeDescription"/></td><td><xsl:value-of select="@ValueRange"/></td><td><xsl:value-of select="@MissingMark"/></td></tr>
          </table>
          <table>
            <tr>
              <th colspan="7"></th>
              <xsl:for-each select="//Days/Day"><th colspan="2"><xsl:value-of select="@Name"/></th></xsl:for-each>
            </tr>
            <tr>
              <th>Name</th><th>Surname</th><th>Forename</th><th>Legal surname</th><th>Chosen forename</th><th>Reg group</th><th>House</th>
              <xsl:for-each select="//DayDetails/Day"><th><xsl:value-of select="@AM"/></th><th><xsl:value-of select="@PM"/></th></xsl:for-each>
            </tr>
            <tr>
              <td colspan="7">Possible</td>
              <xsl:for-each select="//Days/Day"><td><xsl:value-of select="@AM"/></td><td><xsl:value-of select="@PM"/></td></xsl:for-each>
            </tr>
            <xsl:for-each select="Attendees/Attendee">
              <tr>
                <td><xsl:value-of select="@DisplayName"/></td>
                <td><xsl:value-of select="@Surname"/></td>
                <td><xsl:value-of select="@Forename"/></td>
                <td><xsl:value-of select="@LegalSurname"/></td>
                <td><xsl:value-of select="@ChosenForename"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <xsl:for-each select="Marks/Mark"><td><xsl:value-of select="@AM"/></td><td><xsl:value-of select="@PM"/></td></xsl:for-each>
              </tr>
            </xsl:for-each>
            <xsl:for-each select="TotalMarks">
              <tr>
                <td colspan="7">Total <xsl:value-of select="@Reg"/></td>
                <xsl:for-each select="Mark"><td><xsl:value-of select="@AM"/></td><td><xsl:value-of select="@PM"/></td></xsl:for-each>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
