<?xml version="1.0" encoding="utf-8"?>
<!-- Session Absences: each pupil's session absences per group, with phone and address, parental contacts and the group's code totals. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <xsl:variable name="p" select="//Parameter"/>
    <html>
      <head>
        <title><xsl:value-of select="$p/@ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="$p/@ReportTitle"/></h1>
        <table>
          <tr><th>From</th><th>To</th><th>Scope</th><th>Absences</th><th>Minimum</th><th>Sessions</th><th>Phone and address</th><th>Parental contacts</th><th>Show house</th><th>Preferred forename</th></tr>
          <tr>
            <td><xsl:value-of select="$p/@StartSession"/></td>
            <td><xsl:value-of select="$p/@EndSession"/></td>
            <td><xsl:value-of select="$p/@Scope"/></td>
            <td><xsl:value-of select="$p/@ValueDescription"/></td>
            <td><xsl:value-of select="$p/@ValueRange"/></td>
            <td><xsl:value-of select="$p/@ShowSession"/></td>
            <td><xsl:value-of select="$p/@ShowPhoneAddress"/></td>
            <td><xsl:value-of select="$p/@ShowParentalInformation"/></td>
            <td><xsl:value-of select="$p/@ShowHouse"/></td>
            <td><xsl:value-of select="$p/@ShowPrefferedForename"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/></h2>
          <table>
            <tr><th>Group id</th><th>Missing marks</th><th>No pupils</th><th>Code totals</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupID"/></td><td><xsl:value-of select="@MissingMark"/></td><td><xsl:value-of select="Nostudents"/></td><td><xsl:value-of select="CodeGroup"/></td></tr>
          </table>
          <xsl:for-each select="StudentDetails">
            <table>
              <tr><th>Name</th><th>Person id</th><th>Surname</th><th>Forename</th><th>Legal surname</th><th>Chosen name</th><th>Reg group</th><th>House</th><th>Absences</th></tr>
              <tr>
                <td><xsl:value-of select="@DisplayName"/></td>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@SurnameAttribute"/></td>
                <td><xsl:value-of select="@ForenameAttribute"/></td>
                <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <td><xsl:value-of select="@SessionCount"/></td>
              </tr>
            </table>
            <xsl:if test="SessionDetails">
              <table>
                <tr><th>Session</th><th>Mark</th></tr>
                <xsl:for-each select="SessionDetails/Session">
                  <tr><td><xsl:value-of select="@SessionDate"/></td><td><xsl:value-of select="@Mark"/></td></tr>
                </xsl:for-each>
              </table>
            </xsl:if>
            <xsl:for-each select="PhoneAndAddress">
              <table>
                <tr><th>Phone</th><th>Address</th><th>Street</th><th>District</th><th>Town</th><th>County</th><th>Country</th><th>Postcode</th></tr>
                <tr>
                  <td><xsl:value-of select="@Phone"/></td>
                  <td><xsl:value-of select="@AddressLineOneAttribute"/></td>
                  <td><xsl:value-of select="@AddressLineTwoAttribute"/></td>
                  <td><xsl:value-of select="@DistrictAttribute"/></td>
                  <td><xsl:value-of select="@TownAttribute"/></td>
                  <td><xsl:value-of select="@CountyAttribute"/></td>
                  <td><xsl:value-of select="@CountryAttribute"/></td>
                  <td><xsl:value-of select="@PostCodeAttribute"/></td>
                </tr>
              </table>
            </xsl:for-each>
            <xsl:if test="ParentalContact">
              <table>
                <tr><th>Contact</th><th>Relationship</th><th>Phone</th></tr>
                <xsl:for-each select="ParentalContact/ContactInfo">
                  <tr><td><xsl:value-of select="@ContactName"/></td><td><xsl:value-of select="@ContactRel"/></td><td><xsl:value-of select="@ContactPhone"/></td></tr>
                </xsl:for-each>
              </table>
            </xsl:if>
          </xsl:for-each>
          <xsl:if test="CodeGroup = 'Y'">
            <table>
              <tr><th>Code</th><th>Description</th><th>Total</th></tr>
              <xsl:for-each select="CodeGroups/CodeGroup">
                <tr><td><xsl:value-of select="@Code"/></td><td><xsl:value-of select="@Desc"/></td><td><xsl:value-of select="@Total"/></td></tr>
              </xsl:for-each>
            </table>
          </xsl:if>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
