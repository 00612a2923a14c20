<?xml version="1.0" encoding="utf-8"?>
<!-- Group Analysis by STAR Field / by Vulnerability: per pastoral group, the attendance of each category of pupils; boys and girls apart when asked. -->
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
          <tr><th>Scope</th><th>Scope code</th><th>From</th><th>To</th><th>STAR field</th><th>Code 1</th><th>Code 2</th><th>As numbers</th><th>Boys and girls apart</th><th>Show house</th></tr>
          <xsl:for-each select="//Parameters">
            <tr>
              <td><xsl:value-of select="SelectedScopeDescription"/></td>
              <td><xsl:value-of select="SelectedScope"/></td>
              <td><xsl:value-of select="Period/Start"/></td>
              <td><xsl:value-of select="Period/End"/></td>
              <td><xsl:value-of select="StarField"/></td>
              <td><xsl:value-of select="Code1"/></td>
              <td><xsl:value-of select="Code2"/></td>
              <td><xsl:value-of select="ShowDataAsNumbers"/></td>
              <td><xsl:value-of select="ShowBoysAndGirlsSeparately"/></td>
              <td><xsl:value-of select="ShowHouseName"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//Groups/Group">
          <h2><xsl:value-of select="GroupName"/></h2>
          <table>
            <tr>
              <th>Pupils</th><th>Category</th><th>Pupil count</th><th>Attendances</th><th>Authorised</th><th>Unauthorised</th>
              <th>Late before registers closed</th><th>Late after registers closed</th>
              <th><xsl:value-of select="//Parameters/Code1"/></th><th><xsl:value-of select="//Parameters/Code2"/></th><th>Missing marks</th>
            </tr>
            <xsl:for-each select="GroupInformation | GirlsInformation | BoysInformation">
              <tr>
                <td>
                  <xsl:choose>
                    <xsl:when test="name() = 'GirlsInformation'">Girls</xsl:when>
                    <xsl:when test="name() = 'BoysInformation'">Boys</xsl:when>
                    <xsl:otherwise>All</xsl:otherwise>
                  </xsl:choose>
                </td>
                <td><xsl:value-of select="StarGroupCode"/></td>
                <td><xsl:value-of select="PupilCount"/></td>
                <td><xsl:value-of select="Attendances"/></td>
                <td><xsl:value-of select="Authorised"/></td>
                <td><xsl:value-of select="Unauthorised"/></td>
                <td><xsl:value-of select="LateBefore"/></td>
                <td><xsl:value-of select="LateAfter"/></td>
                <td><xsl:value-of select="ExtraCodeOne"/></td>
                <td><xsl:value-of select="ExtraCodeTwo"/></td>
                <td><xsl:value-of select="Missing"/></td>
              </tr>
            </xsl:for-each>
          </table>
          <table>
            <tr><th>Missing marks</th><th>Girls' missing marks</th><th>Boys' missing marks</th></tr>
            <tr>
              <td><xsl:value-of select="Missing"/></td>
              <td><xsl:value-of select="GirlsMissingMarks"/></td>
              <td><xsl:value-of select="BoysMissingMarks"/></td>
            </tr>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
