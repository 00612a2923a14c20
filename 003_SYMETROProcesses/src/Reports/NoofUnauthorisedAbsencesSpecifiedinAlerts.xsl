<?xml version="1.0" encoding="utf-8"?>
<!-- No. of Unauthorised Absences Specified in Alerts: the pupils who reached the number of unauthorised absences over the weeks, per group. -->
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
          <tr><th>From w/b</th><th>To w/b</th><th>Scope</th><th>Unauthorised absences</th><th>Weeks</th><th>Run on</th><th>Run by</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameter/@Date_from_wb"/></td>
            <td><xsl:value-of select="//Parameter/@Date_to_wb"/></td>
            <td><xsl:value-of select="//Parameter/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameter/@No_of_Unauthorised_Absences"/></td>
            <td><xsl:value-of select="//Parameter/@No_of_Weeks"/></td>
            <td><xsl:value-of select="//Parameter/@Report_Run_date"/></td>
            <td><xsl:value-of select="//Parameter/@Report_Run_By"/></td>
          </tr>
        </table>
        <table>
          <tr><th>Code</th><th>Description</th></tr>
          <xsl:for-each select="//Parameter/Codes/Code">
            <tr><td><xsl:value-of select="@Code"/></td><td><xsl:value-of select="@CodeDescription"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Person id</th><th>Surname</th><th>Forename</th><th>Reg group</th><th>Unauthorised absences</th><th>From w/b</th><th>To w/b</th><th>AM</th><th>PM</th></tr>
            <xsl:for-each select="StudentDetails">
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@Surname"/></td>
                <td><xsl:value-of select="@ChosenForename"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@No_of_Unauthorised_Absences"/></td>
                <td><xsl:value-of select="@Date_from_wb"/></td>
                <td><xsl:value-of select="@Date_to_wb"/></td>
                <td><xsl:value-of select="@AM"/></td>
                <td><xsl:value-of select="@PM"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
