<?xml version="1.0" encoding="utf-8"?>
<!-- First Day of Absence: per group, the pupils whose latest mark is a first N, with phone, address and parental contacts when asked for. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameters/ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameters/ReportTitle"/></h1>
        <table>
          <tr><th>Date</th><th>Scope</th><th>Scope code</th><th>Show phone and address</th><th>Show parental contacts</th><th>Show house</th><th>Show preferred forename</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameters/Date"/></td>
            <td><xsl:value-of select="//Header/SelectedScopeDescription"/></td>
            <td><xsl:value-of select="//Header/SelectedScope"/></td>
            <td><xsl:value-of select="//Parameters/ShowPhoneAddress"/></td>
            <td><xsl:value-of select="//Parameters/ShowParentalInformation"/></td>
            <td><xsl:value-of select="//Parameters/ShowHouse"/></td>
            <td><xsl:value-of select="//Parameters/ShowPrefferedForename"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/Groups/Group">
          <h2><xsl:value-of select="Description"/> (<xsl:value-of select="BaseGroupID"/>)</h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="MissingMarks"/></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Name</th><th>Forename</th><th>Chosen name</th><th>Surname</th><th>Legal surname</th><th>Reg group</th><th>House</th><th>Sessions</th>
              <th>Phone</th><th>Address line 1</th><th>Address line 2</th><th>District</th><th>Town</th><th>County</th><th>Country</th><th>Post code</th><th>Parental contacts</th></tr>
            <xsl:for-each select="PupilInformation">
              <tr>
                <td><xsl:value-of select="PersonID"/></td>
                <td><xsl:value-of select="DisplayName"/></td>
                <td><xsl:value-of select="Forename"/></td>
                <td><xsl:value-of select="ChosenName"/></td>
                <td><xsl:value-of select="Surname"/></td>
                <td><xsl:value-of select="LegalSurname"/></td>
                <td><xsl:value-of select="RegGroup"/></td>
                <td><xsl:value-of select="House"/></td>
                <td><xsl:value-of select="SessionCount"/></td>
                <td><xsl:value-of select="PhoneAndAddress/Phone"/></td>
                <td><xsl:value-of select="PhoneAndAddress/AddressLineOne"/></td>
                <td><xsl:value-of select="PhoneAndAddress/AddressLineTwo"/></td>
                <td><xsl:value-of select="PhoneAndAddress/District"/></td>
                <td><xsl:value-of select="PhoneAndAddress/Town"/></td>
                <td><xsl:value-of select="PhoneAndAddress/County"/></td>
                <td><xsl:value-of select="PhoneAndAddress/Country"/></td>
                <td><xsl:value-of select="PhoneAndAddress/PostCode"/></td>
                <td>
                  <xsl:for-each select="ParentalContact/ContactInfo">
                    <xsl:value-of select="ContactName"/> (<xsl:value-of select="ContactRel"/>) <xsl:value-of select="ContactPhone"/><br/>
                  </xsl:for-each>
                </td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
