<?xml version="1.0" encoding="utf-8"?>
<!-- Percentage Attendance (lessons): per group, its total and each pupil's percentage of lessons attended. -->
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
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Count AEA as present</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameters/@StartDate"/></td>
            <td><xsl:value-of select="//Parameters/@EndDate"/></td>
            <td><xsl:value-of select="//Parameters/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameters/@CountAEAas"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/></h2>
          <table>
            <tr><th>Group id</th><th>Value range</th><th>Group %</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupId"/></td><td><xsl:value-of select="@ValueRange"/></td><td><xsl:value-of select="@GroupTotal"/></td></tr>
          </table>
          <table>
            <tr><th>Name</th><th>Surname</th><th>Legal surname</th><th>Forename</th><th>Chosen forename</th><th>Reg group</th><th>% attended</th></tr>
            <xsl:for-each select="StudentDetail">
              <tr>
                <td><xsl:value-of select="@DisplayName"/></td>
                <td><xsl:value-of select="@Surname"/></td>
                <td><xsl:value-of select="@LegalSurname"/></td>
                <td><xsl:value-of select="@Forename"/></td>
                <td><xsl:value-of select="@ChosenForename"/></td>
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
