<?xml version="1.0" encoding="utf-8"?>
<!-- Continuous Absence: per group, the pupils with runs of unbroken unauthorised absence, with their address. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameter/@ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameter/@ReportTitle"/></h1>
        <table>
          <tr><th>From</th><th>To</th><th>Scope</th><th>Sessions</th><th>Value range</th><th>Show house</th></tr>
          <xsl:for-each select="//Parameter">
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@EndDate"/></td><td><xsl:value-of select="@Scope"/></td><td><xsl:value-of select="@ValueRange"/></td><td><xsl:value-of select="@ValueDescription"/></td><td><xsl:value-of select="@ShowHouse"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@MissingMark"/></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Reg group</th><th>House</th><th>Continuous sessions</th><th>Address line 1</th><th>Address line 2</th><th>District</th><th>Town</th><th>County</th><th>Country</th><th>Post code</th></tr>
            <xsl:for-each select="StudentDetails">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@DisplayName"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <td><xsl:value-of select="@SessionCount"/></td>
                <td><xsl:value-of select="PhoneAndAddress/@AddressLineOneAttribute"/></td>
                <td><xsl:value-of select="PhoneAndAddress/@AddressLineTwoAttribute"/></td>
                <td><xsl:value-of select="PhoneAndAddress/@DistrictAttribute"/></td>
                <td><xsl:value-of select="PhoneAndAddress/@TownAttribute"/></td>
                <td><xsl:value-of select="PhoneAndAddress/@CountyAttribute"/></td>
                <td><xsl:value-of select="PhoneAndAddress/@CountryAttribute"/></td>
                <td><xsl:value-of select="PhoneAndAddress/@PostCodeAttribute"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
