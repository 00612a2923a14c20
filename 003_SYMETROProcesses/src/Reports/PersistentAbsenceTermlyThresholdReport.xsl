<?xml version="1.0" encoding="utf-8"?>
<!-- Persistent Absence Report - Student Threshold (by term): per term and for the year to date, the cohort's
     totals and the pupils at or over the threshold. -->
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
        <h2><xsl:value-of select="//SchoolDetails/@ReportHeader"/></h2>
        <table>
          <tr><th>School</th><th>Scope</th><th>Attendance year</th><th>Start date</th><th>End date</th><th>Threshold (%)</th><th>Show house</th><th>Exclude last term (year 11)</th><th>Exclude pupils enrolled in the last half-term</th></tr>
          <tr>
            <td><xsl:value-of select="//SchoolDetails/@SchoolName"/></td>
            <td><xsl:value-of select="//SchoolDetails/@Scope"/></td>
            <td><xsl:value-of select="//SchoolDetails/@SelectedAttendanceYear"/></td>
            <td><xsl:value-of select="//SchoolDetails/@Startdate"/></td>
            <td><xsl:value-of select="//SchoolDetails/@Enddate"/></td>
            <td><xsl:value-of select="//Threshold/@Threshold"/></td>
            <td><xsl:value-of select="//SchoolDetails/@ShowHouse"/></td>
            <td><xsl:value-of select="//SchoolDetails/@ExcludeLastTerm"/></td>
            <td><xsl:value-of select="//SchoolDetails/@ExcludeLastHalfTermEnrolledStudents"/></td>
          </tr>
        </table>
        <xsl:for-each select="//BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Term</th><th>Pupils at or over the threshold</th><th>Pupils in the cohort</th><th>% of the cohort</th><th>Pupil premium</th><th>% pupil premium</th><th>SEN</th><th>% SEN</th><th>In care</th><th>% in care</th></tr>
            <xsl:for-each select="SummaryInformation">
              <tr>
                <td><xsl:value-of select="@Termdetail"/></td>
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
          <xsl:for-each select="AbsenceDetails/Group/AbsenceDetail">
            <h3><xsl:value-of select="@TermDateRangeHeader"/></h3>
            <table>
              <tr><th>Name</th><th>House</th><th>Gender</th><th>Year group</th><th>Reg group</th><th><xsl:value-of select="Students/Student/@ColumnSessionsMissed"/></th><th>% missed</th><th>Threshold (sessions)</th><th>Possible sessions</th><th>Pupil premium</th><th>SEN</th><th>Looked after</th><th>Ethnicity</th></tr>
              <xsl:for-each select="Students/Student">
                <tr>
                  <td><xsl:value-of select="@DisplayName"/></td>
                  <td><xsl:value-of select="@House"/></td>
                  <td><xsl:value-of select="@Gender"/></td>
                  <td><xsl:value-of select="@YearGroup"/></td>
                  <td><xsl:value-of select="@RegGroup"/></td>
                  <td><xsl:value-of select="@AbsentSessions"/></td>
                  <td><xsl:value-of select="@PercentageSessionsMissed"/></td>
                  <td><xsl:value-of select="@PossibleSessionsThreshold"/></td>
                  <td><xsl:value-of select="@TotalPossibleSessions"/></td>
                  <td><xsl:value-of select="@PupilPremium"/></td>
                  <td><xsl:value-of select="@SEN"/></td>
                  <td><xsl:value-of select="@LookedAfter"/></td>
                  <td><xsl:value-of select="@Ethinicity"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
