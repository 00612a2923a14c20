<?xml version="1.0" encoding="utf-8"?>
<!-- Unexplained Absences: the pupils with unexplained absences per group, with their sessions, phone and address, and parental contacts. -->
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
          <tr><th>Start date</th><th>Start session</th><th>End date</th><th>End session</th><th>Scope</th><th>Absences</th><th>Show sessions</th><th>Show phone and address</th><th>Show parental contacts</th><th>Show house</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameter/@StartDate"/></td>
            <td><xsl:value-of select="//Parameter/@StartSession"/></td>
            <td><xsl:value-of select="//Parameter/@EndDate"/></td>
            <td><xsl:value-of select="//Parameter/@EndSession"/></td>
            <td><xsl:value-of select="//Parameter/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameter/@ValueRange"/></td>
            <td><xsl:value-of select="//Parameter/@ShowSessionColumn"/></td>
            <td><xsl:value-of select="//Parameter/@ShowPhoneAddress"/></td>
            <td><xsl:value-of select="//Parameter/@ShowParentalContacts"/></td>
            <td><xsl:value-of select="//Parameter/@ShowHouse"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <xsl:for-each select="MissingMarks">
            <table>
              <tr><th>Missing marks</th></tr>
              <tr><td><xsl:value-of select="@MissingMark"/></td></tr>
            </table>
          </xsl:for-each>
          <xsl:for-each select="StudentDetails">
            <h3><xsl:value-of select="@DisplayNameAttribute"/></h3>
            <table>
              <tr><th>Person id</th><th>Reg group</th><th>House</th><th>Unexplained absences</th></tr>
              <tr><td><xsl:value-of select="@PersonIDAttribute"/></td><td><xsl:value-of select="@RegGroup"/></td><td><xsl:value-of select="@House"/></td><td><xsl:value-of select="@Totals"/></td></tr>
            </table>
            <xsl:for-each select="PhoneAndAddress">
              <table>
                <tr><th>Phone</th><th>Address</th></tr>
                <tr><td><xsl:value-of select="@Phone"/></td><td><xsl:value-of select="@Address"/></td></tr>
              </table>
            </xsl:for-each>
            <xsl:for-each select="ParentalContact">
              <table>
                <tr><th>Contact</th><th>Name</th><th>Relationship</th><th>Phone</th></tr>
                <xsl:for-each select="ContactInfo">
                  <tr><td><xsl:value-of select="@Column"/></td><td><xsl:value-of select="@ContactName"/></td><td><xsl:value-of select="@ContactRel"/></td><td><xsl:value-of select="@ContactPhone"/></td></tr>
                </xsl:for-each>
              </table>
            </xsl:for-each>
            <xsl:for-each select="SessionDetails">
              <table>
                <tr><th>Column</th><th>Session</th></tr>
                <xsl:for-each select="Session">
                  <tr><td><xsl:value-of select="@Column"/></td><td><xsl:value-of select="@SessionDate"/></td></tr>
                </xsl:for-each>
              </table>
            </xsl:for-each>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
