<?xml version="1.0" encoding="utf-8"?>
<!-- Registration Certificate in English and Welsh: one certificate per pupil with the weekly registration marks, optional personal details and analysis. -->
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
          <tr><th>Attendance year / Blwyddyn presenoldeb</th><th>From / O</th><th>To / I</th><th>Scope / Cwmpas</th><th>Key to codes / Allwedd i'r codau</th><th>Analysis / Dadansoddiad</th><th>Personal details / Manylion personol</th><th>Preferred forename / Enw cyntaf dewisol</th><th>Show house / Dangos tŷ</th><th>English and Welsh / Saesneg a Chymraeg</th></tr>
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
              <tr><th>Person id / Rhif person</th><th>Forename / Enw cyntaf</th><th>Chosen name / Enw dewisol</th><th>Surname / Cyfenw</th><th>Reg group / Grŵp cofrestru</th><th>House / Tŷ</th><th>Missing marks / Marciau coll</th></tr>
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
                <tr><th>Middle name / Enw canol</th><th>Date of birth / Dyddiad geni</th><th>Travel / Teithio</th><th>Route / Llwybr</th><th>Agencies / Asiantaethau</th><th>Agency telephone / Ffôn asiantaeth</th><th>Tutor / Tiwtor</th><th>Parents / Rhieni</th><th>Telephone / Ffôn</th><th>Priority contact / Cyswllt blaenoriaeth</th></tr>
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
                <tr><th>Address / Cyfeiriad</th><th>Street / Stryd</th><th>District / Ardal</th><th>Town / Tref</th><th>County / Sir</th><th>Country / Gwlad</th><th>Postcode / Cod post</th></tr>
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
              <tr><th>Week beginning / Wythnos yn dechrau</th><th>Mon / Llun</th><th>Tue / Maw</th><th>Wed / Mer</th><th>Thu / Iau</th><th>Fri / Gwe</th><th>Sat / Sad</th><th>Sun / Sul</th></tr>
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
                <tr><th>Analysis / Dadansoddiad</th><th>Sessions / Sesiynau</th><th>%</th></tr>
                <tr><td>Attendances / Presenoldeb</td><td><xsl:value-of select="Attendances/@Value"/></td><td><xsl:value-of select="Attendances/@Percentage"/></td></tr>
                <tr><td>Authorised absences / Absenoldebau awdurdodedig</td><td><xsl:value-of select="AuthorisedAbsence/@Value"/></td><td><xsl:value-of select="AuthorisedAbsence/@Percentage"/></td></tr>
                <tr><td>Unauthorised absences / Absenoldebau heb awdurdod</td><td><xsl:value-of select="UnauthorisedAbsence/@Value"/></td><td><xsl:value-of select="UnauthorisedAbsence/@Percentage"/></td></tr>
                <tr><td>Possible / Posibl</td><td><xsl:value-of select="Possible/@Value"/></td><td><xsl:value-of select="Possible/@Percentage"/></td></tr>
                <tr><td>Approved educational activity / Gweithgaredd addysgol cymeradwy</td><td><xsl:value-of select="AEA/@Value"/></td><td><xsl:value-of select="AEA/@Percentage"/></td></tr>
                <tr><td>Late before registers closed / Hwyr cyn cau'r gofrestr</td><td><xsl:value-of select="LateBeforeRegClosed/@Value"/></td><td><xsl:value-of select="LateBeforeRegClosed/@Percentage"/></td></tr>
                <tr><td>Late after registers closed / Hwyr ar ôl cau'r gofrestr</td><td><xsl:value-of select="LateAfterRegClosed/@Value"/></td><td><xsl:value-of select="LateAfterRegClosed/@Percentage"/></td></tr>
                <tr><td>Unexplained absences / Absenoldebau heb esboniad</td><td><xsl:value-of select="UnexplainedAbsences/@Value"/></td><td><xsl:value-of select="UnexplainedAbsences/@Percentage"/></td></tr>
              </table>
            </xsl:for-each>
          </xsl:for-each>
        </xsl:for-each>
        <xsl:if test="//KeyToCodes">
          <h2>Key to codes / Allwedd i'r codau</h2>
          <table>
            <tr><th>Code / Cod</th><th>Description / Disgrifiad</th></tr>
            <xsl:for-each select="//KeyToCodes/Code">
              <tr><td><xsl:value-of select="@Id"/></td><td><xsl:value-of select="@Description"/></td></tr>
            </xsl:for-each>
          </table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
