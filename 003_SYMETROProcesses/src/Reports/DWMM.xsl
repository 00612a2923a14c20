<?xml version="1.0" encoding="utf-8"?>
<!-- Missing Marks: the marks missing in the date range and scope, with their pupils. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title>Missing Marks</title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1>Missing Marks</h1>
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
        <h2>Marks</h2>
        <table>
          <tr><th>Row</th><th>Pupil id</th><th>Missing</th><th>Group</th><th>Teacher</th><th>Mark</th><th>Minutes late</th><th>Comments</th><th>Statutory comments</th><th>Sub-code</th><th>Sub-code description</th><th>Exceptional circumstance</th><th>Column</th><th>Id</th></tr>
          <xsl:for-each select="//Marks">
            <tr>
              <td><xsl:value-of select="@RowIDAttribute"/></td>
              <td><xsl:value-of select="@StudentIDAttribute"/></td>
              <td><xsl:value-of select="@MissingMarkEventAttribute"/></td>
              <td><xsl:value-of select="@GroupAttribute"/></td>
              <td><xsl:value-of select="@TeacherNameAttribute"/></td>
              <td><xsl:value-of select="@AttendanceMark"/></td>
              <td><xsl:value-of select="@MinutesLate"/></td>
              <td><xsl:value-of select="@Comments"/></td>
              <td><xsl:value-of select="@StatComments"/></td>
              <td><xsl:value-of select="@SubCode"/></td>
              <td><xsl:value-of select="@SubCodeDesc"/></td>
              <td><xsl:value-of select="@ExceptionalCircumstanceDescription"/></td>
              <td><xsl:value-of select="@ColumnIDAttribute"/></td>
              <td><xsl:value-of select="@IDAttribute"/></td>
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
