<?xml version="1.0" encoding="utf-8"?>
<!-- Percentage Attendance (sessions): per group, each pupil's percentage of sessions present. -->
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
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Show house</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameter/@StartDate"/></td>
            <td><xsl:value-of select="//Parameter/@EndDate"/></td>
            <td><xsl:value-of select="//Parameter/@Scope"/></td>
            <td><xsl:value-of select="//Parameter/@ShowHouse"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/></h2>
          <table>
            <tr><th>Group id</th><th>Scope</th><th>Value range</th><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupId"/></td><td><xsl:value-of select="@ScopeDescription"/></td><td><xsl:value-of select="@ValueRange"/></td><td><xsl:value-of select="@MissingMark"/></td></tr>
          </table>
          <table>
            <tr><th>Name</th><th>Surname</th><th>Legal surname</th><th>Forename</th><th>Chosen forename</th><th>House</th><th>Reg group</th><th>% present</th></tr>
            <xsl:for-each select="Attendees/Attendee">
              <tr>
                <td><xsl:value-of select="@DisplayName"/></td>
                <td><xsl:value-of select="@Surname"/></td>
                <td><xsl:value-of select="@LegalSurname"/></td>
                <td><xsl:value-of select="@Forename"/></td>
                <td><xsl:value-of select="@ChosenForename"/></td>
                <td><xsl:value-of select="@House"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@Percentage"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
