<?xml version="1.0" encoding="utf-8"?>
<!-- Registration Certificate: one certificate per pupil with the weekly registration marks, optional personal details and analysis. -->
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
          <tr><th>Attendance year</th><th>From</th><th>To</th><th>Scope</th><th>Key to codes</th><th>Analysis</th><th>Personal details</th><th>Preferred forename</th><th>Show house</th><th>English and Welsh</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameter/@AcademicYearStart"/>/<xsl:value-of select="//Parameter/@AcademicYearEnd"/></td>
            <td><xsl:value-of select="//Parameter/@StartSession"/></td>
            <td><xsl:value-of select="//Parameter/@EndSession"/></td>
            <td><xsl:value-of select="//Parameter/@ScopeType"/></td>
            <td><xsl:value-of select="//Parameter/@ShowKeyToCodes"/></td>
            <td><xsl:value-of select="//Parameter/@ShowAnalysis"/></td>
            <td><xsl:value-of select="//Parameter/@ShowPersonalDetails"/></td>
            <td><xsl:value-of select="//Parameter/@ShowPrefferedForename"/></td>
            <td><xsl:value-of select="//Parameter/@ShowHouse"/></td>
            <td><xsl:value-of select="//Parameter/@ShowEnglishAndWelsh"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@Description"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <xsl:for-each select="StudentDetails">
            <h3><xsl:value-of select="@DisplayName"/></h3>
            <table>
              <tr><th>Person id</th><th>Forename</th><th>Chosen name</th><th>Surname</th><th>Reg group</th><th>House</th><th>Missing marks</th></tr>
              <tr>
                <td><xsl:value-of select="@PersonIDAttribute"/></td>
                <td><xsl:value-of select="@ForenameAttribute"/></td>
                <td><xsl:value-of select="@ChosenNameAttribute"/></td>
                <td><xsl:value-of select="@SurnameAttribute"/></td>
                <td><xsl:value-of select="@RegGroup"/></td>
                <td><xsl:value-of select="@House"/></td>
                <td><xsl:value-of select="MissingMarks/@Value"/></td>
              </tr>
            </table>
            <xsl:if test="@DateofBirthAttribute">
              <table>
                <tr><th>Middle name</th><th>Date of birth</th><th>Travel</th><th>Route</th><th>Agencies</th><th>Agency telephone</th><th>Tutor</th><th>Parents</th><th>Telephone</th><th>Priority contact</th></tr>
                <tr>
                  <td><xsl:value-of select="@MiddleNameAttribute"/></td>
                  <td><xsl:value-of select="@DateofBirthAttribute"/></td>
                  <td><xsl:value-of select="@TravelAttribute"/></td>
                  <td><xsl:value-of select="@RouteAttribute"/></td>
                  <td><xsl:value-of select="@AgencyNameAttribute"/></td>
                  <td><xsl:value-of select="@AgencyTelephone"/></td>
                  <td><xsl:value-of select="@TutorAttribute"/></td>
                  <td><xsl:value-of select="@ParentsAttribute"/></td>
                  <td><xsl:value-of select="@ResidenceTelephone"/></td>
                  <td><xsl:value-of select="@PriorityContactAttribute"/></td>
                </tr>
              </table>
              <table>
                <tr><th>Address</th><th>Street</th><th>District</th><th>Town</th><th>County</th><th>Country</th><th>Postcode</th></tr>
                <tr>
                  <td><xsl:value-of select="@AddressLineOneAttribute"/></td>
                  <td><xsl:value-of select="@AddressLineTwoAttribute"/></td>
                  <td><xsl:value-of select="@DistrictAttribute"/></td>
                  <td><xsl:value-of select="@TownAttribute"/></td>
                  <td><xsl:value-of select="@CountyAttribute"/></td>
                  <td><xsl:value-of select="@CountryAttribute"/></td>
                  <td><xsl:value-of select="@PostCodeAttribute"/></td>
                </tr>
              </table>
            </xsl:if>
            <table>
              <tr><th>Week beginning</th><th>Mon</th><th>Tue</th><th>Wed</th><th>Thu</th><th>Fri</th><th>Sat</th><th>Sun</th></tr>
              <xsl:for-each select="WeekColumn">
                <tr>
                  <td><xsl:value-of select="@WeekStart"/></td>
                  <td><xsl:value-of select="@MonReg"/></td>
                  <td><xsl:value-of select="@TueReg"/></td>
                  <td><xsl:value-of select="@WedReg"/></td>
                  <td><xsl:value-of select="@ThursReg"/></td>
                  <td><xsl:value-of select="@FriReg"/></td>
                  <td><xsl:value-of select="@SatReg"/></td>
                  <td><xsl:value-of select="@SunReg"/></td>
                </tr>
              </xsl:for-each>
            </table>
            <xsl:for-each select="Summary[*]">
              <table>
                <tr><th>Analysis</th><th>Sessions</th><th>%</th></tr>
                <tr><td>Attendances</td><td><xsl:value-of select="Attendances/@Value"/></td><td><xsl:value-of select="Attendances/@Percentage"/></td></tr>
                <tr><td>Authorised absences</td><td><xsl:value-of select="AuthorisedAbsence/@Value"/></td><td><xsl:value-of select="AuthorisedAbsence/@Percentage"/></td></tr>
                <tr><td>Unauthorised absences</td><td><xsl:value-of select="UnauthorisedAbsence/@Value"/></td><td><xsl:value-of select="UnauthorisedAbsence/@Percentage"/></td></tr>
                <tr><td>Possible</td><td><xsl:value-of select="Possible/@Value"/></td><td><xsl:value-of select="Possible/@Percentage"/></td></tr>
                <tr><td>Approved educational activity</td><td><xsl:value-of select="AEA/@Value"/></td><td><xsl:value-of select="AEA/@Percentage"/></td></tr>
                <tr><td>Late before registers closed</td><td><xsl:value-of select="LateBeforeRegClosed/@Value"/></td><td><xsl:value-of select="LateBeforeRegClosed/@Percentage"/></td></tr>
                <tr><td>Late after registers closed</td><td><xsl:value-of select="LateAfterRegClosed/@Value"/></td><td><xsl:value-of select="LateAfterRegClosed/@Percentage"/></td></tr>
                <tr><td>Unexplained absences</td><td><xsl:value-of select="UnexplainedAbsences/@Value"/></td><td><xsl:value-of select="UnexplainedAbsences/@Percentage"/></td></tr>
              </table>
            </xsl:for-each>
          </xsl:for-each>
        </xsl:for-each>
        <xsl:if test="//KeyToCodes">
          <h2>Key to codes</h2>
          <table>
            <tr><th>Code</th><th>Description</th></tr>
            <xsl:for-each select="//KeyToCodes/Code">
              <tr><td><xsl:value-of select="@Id"/></td><td><xsl:value-of select="@Description"/></td></tr>
            </xsl:for-each>
          </table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
