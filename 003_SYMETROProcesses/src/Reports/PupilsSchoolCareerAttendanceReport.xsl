<?xml version="1.0" encoding="utf-8"?>
<!-- Pupils' School Career Attendance: each pupil's attendance over the school career, per group or for the chosen pupils. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:variable name="house" select="//Header/ShowHouseName = 'T'"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Header/ReportTitle"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Header/ReportTitle"/></h1>
        <table>
          <tr><th>Effective date</th><th>Scope</th><th>Scope description</th><th>Show house</th></tr>
          <tr>
            <td><xsl:value-of select="//Header/EffectiveDate"/></td>
            <td><xsl:value-of select="//Header/SelectedScope"/></td>
            <td><xsl:value-of select="//Header/SelectedScopeDescription"/></td>
            <td><xsl:value-of select="//Header/ShowHouseName"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/Groups/Group">
          <h2><xsl:value-of select="GroupName"/></h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="TotalMissingMarks"/></td></tr>
          </table>
          <xsl:call-template name="pupils"/>
        </xsl:for-each>
        <xsl:for-each select="//Header[PupilInformation]">
          <xsl:call-template name="pupils"/>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
  <xsl:template name="pupils">
    <table>
      <tr>
        <th>Name</th><xsl:if test="$house"><th>House</th></xsl:if><th>Date of birth</th><th>Date of admission</th><th>Date of leaving</th>
        <th>Attendances</th><th>Authorised absences</th><th>Unauthorised absences</th><th>Possible</th><th>% attended</th><th>Missing marks</th>
      </tr>
      <xsl:for-each select="PupilInformation">
        <tr>
          <td><xsl:value-of select="FullName"/></td>
          <xsl:if test="$house"><td><xsl:value-of select="HouseName"/></td></xsl:if>
          <td><xsl:value-of select="DateOfBirth"/></td>
          <td><xsl:value-of select="DateOfAdmission"/></td>
          <td><xsl:value-of select="DateOfLeave"/></td>
          <td><xsl:value-of select="Attendances"/></td>
          <td><xsl:value-of select="AuthorisedAbsences"/></td>
          <td><xsl:value-of select="UnauthorisedAbsences"/></td>
          <td><xsl:value-of select="MaxPossible"/></td>
          <td><xsl:value-of select="PercAttended"/></td>
          <td><xsl:value-of select="MissingMarks"/></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
