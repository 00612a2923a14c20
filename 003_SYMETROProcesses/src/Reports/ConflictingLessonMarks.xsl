<?xml version="1.0" encoding="utf-8"?>
<!-- Conflicting Lesson Marks: the lessons in the date range and scope that hold more than one mark for a pupil, and which marks are retained. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title>Conflicting Lesson Marks</title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1>Conflicting Lesson Marks</h1>
        <xsl:for-each select="//DRAS">
          <table>
            <tr><th>Start date</th><th>End date</th><th>Sessions only</th><th>Person id</th></tr>
            <tr><td><xsl:value-of select="@StartDateToShortString"/></td><td><xsl:value-of select="@EndDateToShortString"/></td><td><xsl:value-of select="@SessionsOnlyAttribute"/></td><td><xsl:value-of select="@PersonIDAttribute"/></td></tr>
          </table>
        </xsl:for-each>
        <h2>Pupil columns</h2>
        <table>
          <tr><th>Column</th><th>Heading</th></tr>
          <xsl:for-each select="//columns/column">
            <tr><td><xsl:value-of select="@AttributeName"/></td><td><xsl:value-of select="@Value"/></td></tr>
          </xsl:for-each>
        </table>
        <h2>Conflicting marks</h2>
        <table>
          <tr><th>Mark id</th><th>Pupil id</th><th>Start</th><th>End</th><th>Period</th><th>Period number</th><th>Class period id</th><th>Event id</th><th>Class</th><th>Class id</th><th>Teacher</th><th>Teacher id</th><th>Mark</th><th>Retain</th><th>Linked session</th><th>Minutes late</th><th>Comments</th><th>Statutory comments</th><th>Sub-code</th><th>Sub-code description</th><th>Read only</th></tr>
          <xsl:for-each select="//Marks">
            <tr>
              <td><xsl:value-of select="@MarkIDAttribute"/></td>
              <td><xsl:value-of select="@PersonIDAttribute"/></td>
              <td><xsl:value-of select="@EventStartAttribute"/></td>
              <td><xsl:value-of select="@EventEndAttribute"/></td>
              <td><xsl:value-of select="@PeriodNameAttribute"/></td>
              <td><xsl:value-of select="@PeriodAttribute"/></td>
              <td><xsl:value-of select="@ClassPeriodIDAttribute"/></td>
              <td><xsl:value-of select="@EventInstanceIDAttribute"/></td>
              <td><xsl:value-of select="@BaseGroupNameAttribute"/></td>
              <td><xsl:value-of select="@BaseGroupIDAttribute"/></td>
              <td><xsl:value-of select="@TeacherNameAttribute"/></td>
              <td><xsl:value-of select="@TeacherIDAttribute"/></td>
              <td><xsl:value-of select="@AttendanceMark"/></td>
              <td><xsl:value-of select="@SelectedAttribute"/></td>
              <td><xsl:value-of select="@LinkedSessionTypeAttribute"/></td>
              <td><xsl:value-of select="@MinutesLateAttribute"/></td>
              <td><xsl:value-of select="@CommentsAttribute"/></td>
              <td><xsl:value-of select="@StatCommentsAttribute"/></td>
              <td><xsl:value-of select="@SubCodeAttribute"/></td>
              <td><xsl:value-of select="@SubCodeDescAttribute"/></td>
              <td><xsl:value-of select="@ReadOnlyAttribute"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <h2>Pupils</h2>
        <table>
          <tr><th>Pupil id</th><th>Name</th><th>Surname</th><th>Forename</th><th>Legal surname</th><th>Legal forename</th><th>Admission number</th><th>Date of birth</th><th>Gender</th><th>Reg group</th><th>Year group</th><th>House</th><th>Quick note</th></tr>
          <xsl:for-each select="//Attendees">
            <tr>
              <td><xsl:value-of select="@StudentIDAttribute"/></td>
              <td><xsl:value-of select="@DisplayNameAttribute"/></td>
              <td><xsl:value-of select="@SurnameAttribute"/></td>
              <td><xsl:value-of select="@ForenameAttribute"/></td>
              <td><xsl:value-of select="@LegalSurnameAttribute"/></td>
              <td><xsl:value-of select="@LegalForenameAttribute"/></td>
              <td><xsl:value-of select="@AdmissionNumberAttribute"/></td>
              <td><xsl:value-of select="@DateOFBirthAttribute"/></td>
              <td><xsl:value-of select="@GenderAttribute"/></td>
              <td><xsl:value-of select="@CurrentRegistrationGroupAttribute"/></td>
              <td><xsl:value-of select="@CurrentYearGroupAttribute"/></td>
              <td><xsl:value-of select="@HouseAttribute"/></td>
              <td><xsl:value-of select="@QuickNoteIndicatorAttribute"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
