<?xml version="1.0" encoding="utf-8"?>
<!-- School Performance Information: the school's possible sessions and absences over the period, then each pupil's absences. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Header/ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Header/ReportTitle"/></h1>
        <table>
          <tr><th>Start</th><th>End</th></tr>
          <tr><td><xsl:value-of select="//Header/Period/Start"/></td><td><xsl:value-of select="//Header/Period/End"/></td></tr>
        </table>
        <h2>School</h2>
        <table>
          <tr><th>School number</th><th>LEA number</th><th>Possible sessions</th><th>Authorised absences</th><th>Unauthorised absences</th></tr>
          <xsl:for-each select="//Header/SchoolInformation">
            <tr>
              <td><xsl:value-of select="SchoolNumber"/></td>
              <td><xsl:value-of select="LEANumber"/></td>
              <td><xsl:value-of select="PossibleSessions"/></td>
              <td><xsl:value-of select="AuthorisedAbsences"/></td>
              <td><xsl:value-of select="UnauthorisedAbsences"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <h2>Pupils</h2>
        <table>
          <tr><th>Name</th><th>Reg group</th><th>Authorised</th><th>Unauthorised</th></tr>
          <xsl:for-each select="//Header/Pupils/PupilInformation">
            <tr>
              <td><xsl:value-of select="FullName"/></td>
              <td><xsl:value-of select="RegGroup"/></td>
              <td><xsl:value-of select="Authorised"/></td>
              <td><xsl:value-of select="Unauthorised"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
