<?xml version="1.0" encoding="utf-8"?>
<!-- Persistent Absence Report - Student Threshold (summary): the pupils at or over the threshold over the
     report's dates, with the cohort's totals. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//header/@Title"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//header/@Title"/></h1>
        <h2><xsl:value-of select="//header/@ReportHeader"/></h2>
        <table>
          <tr><th>School</th><th>Threshold (%)</th><th>Start date</th><th>End date</th><th>Show house</th><th>Exclude last term (year 11)</th><th>Exclude pupils enrolled in the last half-term</th><th>Groups</th></tr>
          <tr>
            <td><xsl:value-of select="//header/@SchoolName"/></td>
            <td><xsl:value-of select="//header/@Threshold"/></td>
            <td><xsl:value-of select="//header/@Startdate"/></td>
            <td><xsl:value-of select="//header/@Enddate"/></td>
            <td><xsl:value-of select="//header/@ShowHouse"/></td>
            <td><xsl:value-of select="//header/@ExcludeLastTerm"/></td>
            <td><xsl:value-of select="//header/@ExcludeLastHalfTermEnrolledStudents"/></td>
            <td><xsl:value-of select="//groups/@GroupDescription"/></td>
          </tr>
        </table>
        <table>
          <tr><th>Pupils at or over the threshold</th><th>Pupils in the cohort</th><th>% of the cohort</th><th>Pupil premium</th><th>% pupil premium</th><th>SEN</th><th>% SEN</th><th>In care</th><th>% in care</th></tr>
          <xsl:for-each select="//totals">
            <tr>
              <td><xsl:value-of select="@NoofStudentsMetThreshold"/></td>
              <td><xsl:value-of select="@TotalNumberofStudents"/></td>
              <td><xsl:value-of select="@PercentageofStudentsMetThreshold"/></td>
              <td><xsl:value-of select="@StudentsInPupilPremium"/></td>
              <td><xsl:value-of select="@PercentStudentsInPupilPremium"/></td>
              <td><xsl:value-of select="@StudentsSENStatusCount"/></td>
              <td><xsl:value-of select="@PercentStudentsSENStatusCount"/></td>
              <td><xsl:value-of select="@StudentsInIncare"/></td>
              <td><xsl:value-of select="@PercentStudentsInIncare"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <table>
          <tr><th>Name</th><th>Gender</th><th>Year group</th><th>Reg group</th><th>House</th><th>Sessions missed</th><th>% missed</th><th>Threshold (sessions)</th><th>Possible sessions</th><th>Pupil premium</th><th>SEN</th><th>Looked after</th><th>Ethnicity</th></tr>
          <xsl:for-each select="//students/student">
            <tr>
              <td><xsl:value-of select="@Name"/></td>
              <td><xsl:value-of select="@Gender"/></td>
              <td><xsl:value-of select="@CurrentYearGroup"/></td>
              <td><xsl:value-of select="@CurrentRegGroup"/></td>
              <td><xsl:value-of select="@CurrentHouse"/></td>
              <td><xsl:value-of select="@AbsentSessions"/></td>
              <td><xsl:value-of select="@PercentageSessionsMissed"/></td>
              <td><xsl:value-of select="@SessionsThreshold"/></td>
              <td><xsl:value-of select="@TotalPossibleSessions"/></td>
              <td><xsl:value-of select="@PupilPremium"/></td>
              <td><xsl:value-of select="@SEN"/></td>
              <td><xsl:value-of select="@LookedAfter"/></td>
              <td><xsl:value-of select="@Ethinicity"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
