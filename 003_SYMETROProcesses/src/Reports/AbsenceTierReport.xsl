<?xml version="1.0" encoding="utf-8"?>
<!-- Absence Tier Report: the totals of each absence tier, then the pupils of each tier. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//SchoolDetails/@Title"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//SchoolDetails/@Title"/></h1>
        <table>
          <tr><th>School</th><th>Scope</th><th>From</th><th>To</th><th>Attendance year</th></tr>
          <xsl:for-each select="//SchoolDetails">
            <tr><td><xsl:value-of select="@SchoolName"/></td><td><xsl:value-of select="@Scope"/></td><td><xsl:value-of select="@Startdate"/></td><td><xsl:value-of select="@Enddate"/></td><td><xsl:value-of select="@SelectedAttendanceYear"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/></h2>
          <table>
            <tr><th>Tier</th><th>Pupils</th><th>% of pupils</th><th>Pupils with FSM</th><th>% with FSM</th><th>Pupils with SEN</th><th>% with SEN</th><th>Pupils in cohort</th></tr>
            <xsl:for-each select="SummaryInformation">
              <tr>
                <td><xsl:value-of select="@TierName"/></td>
                <td><xsl:value-of select="@NoOfStudentsInAbsenceTier"/></td>
                <td><xsl:value-of select="@PercentOfStudentsInAbsenceTier"/></td>
                <td><xsl:value-of select="@NoOfStudentsInAbsenceTierAndFSM"/></td>
                <td><xsl:value-of select="@PercentOfStudentsInAbsenceTierAndFSM"/></td>
                <td><xsl:value-of select="@NoOfStudentsInAbsenceTierAndSEN"/></td>
                <td><xsl:value-of select="@PercentOfStudentsInAbsenceTierAndSEN"/></td>
                <td><xsl:value-of select="@NoOfStudentsInCohort"/></td>
              </tr>
            </xsl:for-each>
          </table>
          <xsl:for-each select="AbsenceDetails/Group/AbsenceDetail">
            <h3><xsl:value-of select="@TierHeader"/></h3>
            <table>
              <tr><th>Name</th><th>Gender</th><th>FSM</th><th>SEN</th><th>Looked after</th><th>Ethnicity</th><th>Year group</th><th>Reg group</th><th>% sessions missed</th><th>Sessions missed</th><th>Possible sessions</th></tr>
              <xsl:for-each select="Students/Student">
                <tr>
                  <td><xsl:value-of select="@DisplayName"/></td>
                  <td><xsl:value-of select="@Gender"/></td>
                  <td><xsl:value-of select="@FSM"/></td>
                  <td><xsl:value-of select="@SEN"/></td>
                  <td><xsl:value-of select="@LookedAfter"/></td>
                  <td><xsl:value-of select="@Ethinicity"/></td>
                  <td><xsl:value-of select="@CurrentYearGroup"/></td>
                  <td><xsl:value-of select="@CurrentRegGroup"/></td>
                  <td><xsl:value-of select="@PercentageSessionsMissed"/></td>
                  <td><xsl:value-of select="@NumberSessionsMissed"/></td>
                  <td><xsl:value-of select="@PossibleSessions"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
