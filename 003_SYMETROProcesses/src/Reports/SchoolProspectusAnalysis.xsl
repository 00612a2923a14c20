<?xml version="1.0" encoding="utf-8"?>
<!-- School Prospectus Analysis: pupils, possible sessions and authorised and unauthorised absence per group, for all pupils or boys and girls apart. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <xsl:variable name="header" select="//Header"/>
    <html>
      <head>
        <title><xsl:value-of select="$header/ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="$header/ReportTitle"/></h1>
        <table>
          <tr><th>Groups</th><th>From</th><th>To</th><th>Boys and girls separately</th><th>Restricted by date of birth</th><th>Earliest date of birth</th><th>Latest date of birth</th></tr>
          <tr>
            <td><xsl:value-of select="$header/GroupType"/></td>
            <td><xsl:value-of select="$header/Period/Start"/></td>
            <td><xsl:value-of select="$header/Period/End"/></td>
            <td><xsl:value-of select="$header/ShowBoysAndGirlsSeparately"/></td>
            <td><xsl:value-of select="$header/RestrictDOB"/></td>
            <td><xsl:value-of select="$header/DOBRange/EarliestDOB"/></td>
            <td><xsl:value-of select="$header/DOBRange/LatestDOB"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Group/BaseGroup">
          <h2><xsl:value-of select="@Gender"/></h2>
          <table>
            <tr><th>Id</th><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupId"/></td><td><xsl:value-of select="@MissingMark"/></td></tr>
          </table>
          <table>
            <tr>
              <th>Group</th><th>Group id</th><th>Gender</th><th>Pupils</th><th>Possible sessions</th>
              <th>Pupils with authorised absence</th><th>Authorised sessions</th><th>Pupils with unauthorised absence</th><th>Unauthorised sessions</th><th>Missing marks</th>
            </tr>
            <xsl:for-each select="Groups">
              <tr>
                <td><xsl:value-of select="GroupName"/></td>
                <td><xsl:value-of select="BaseGroupId"/></td>
                <td><xsl:value-of select="Gender"/></td>
                <td><xsl:value-of select="TotalPupils"/></td>
                <td><xsl:value-of select="PossibleSessionsCount"/></td>
                <td><xsl:value-of select="AuthorisedAbsences/AuthorisedStudentCount"/></td>
                <td><xsl:value-of select="AuthorisedAbsences/AuthorisedSessionsCount"/></td>
                <td><xsl:value-of select="UnauthorisedAbsences/UnauthorisedStudentCount"/></td>
                <td><xsl:value-of select="UnauthorisedAbsences/UnauthorisedSessionsCount"/></td>
                <td><xsl:value-of select="MissingMarks"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
