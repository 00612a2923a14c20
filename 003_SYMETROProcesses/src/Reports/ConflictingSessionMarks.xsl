<?xml version="1.0" encoding="utf-8"?>
<!-- Conflicting Session Marks: the sessions whose existing mark conflicts with a newly entered one, and which mark is retained. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title>Conflicting Session Marks</title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1>Conflicting Session Marks</h1>
        <h2>Pupil columns</h2>
        <table>
          <tr><th>Column</th><th>Heading</th></tr>
          <xsl:for-each select="//columns/column">
            <tr><td><xsl:value-of select="@AttributeName"/></td><td><xsl:value-of select="@Value"/></td></tr>
          </xsl:for-each>
        </table>
        <h2>Conflicting marks</h2>
        <table>
          <tr><th>Conflict id</th><th>Pupil id</th><th>Start</th><th>End</th><th>Session</th><th>Session number</th><th>Session event id</th><th>Week id</th><th>Event id</th><th>Group</th><th>Teacher</th><th>Mark</th><th>Existing mark</th><th>New mark</th><th>Retain existing mark</th><th>Retain new mark</th><th>Marked</th><th>Minutes late</th><th>Comments</th><th>Statutory comments</th><th>Sub-code</th><th>Sub-code description</th><th>Read only</th></tr>
          <xsl:for-each select="//Marks">
            <tr>
              <td><xsl:value-of select="@ConflictingMarkIdAttribute"/></td>
              <td><xsl:value-of select="@PersonIDAttribute"/></td>
              <td><xsl:value-of select="@EventStartAttribute"/></td>
              <td><xsl:value-of select="@EventEndAttribute"/></td>
              <td><xsl:value-of select="@SessionTypeAttribute"/></td>
              <td><xsl:value-of select="@SessionNumberAttribute"/></td>
              <td><xsl:value-of select="@SessionEventIDAttribute"/></td>
              <td><xsl:value-of select="@AttWeekIDAttribute"/></td>
              <td><xsl:value-of select="@EventInstanceIDAttribute"/></td>
              <td><xsl:value-of select="@BaseGroupNameAttribute"/></td>
              <td><xsl:value-of select="@TeacherNameAttribute"/></td>
              <td><xsl:value-of select="@MarkAttribute"/></td>
              <td><xsl:value-of select="@ExistingMarkAttribute"/></td>
              <td><xsl:value-of select="@NewMarkAttribute"/></td>
              <td><xsl:value-of select="@SelectedExistingMarkAttribute"/></td>
              <td><xsl:value-of select="@SelectedNewMarkAttribute"/></td>
              <td><xsl:value-of select="@MarkedAttribute"/></td>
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
