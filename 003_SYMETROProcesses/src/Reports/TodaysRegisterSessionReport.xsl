<?xml version="1.0" encoding="utf-8"?>
<!-- Today's Register Report, session view: each registration group with its tutor and each pupil's AM and PM marks. -->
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
          <tr><th>Date</th><th>Show house</th></tr>
          <tr><td><xsl:value-of select="//Parameter/@DateToday"/></td><td><xsl:value-of select="//Parameter/@ShowHouse"/></td></tr>
        </table>
        <xsl:for-each select="//Tutors/Tutor">
          <h2><xsl:value-of select="@BaseGroupName"/></h2>
          <table>
            <tr><th>Group id</th><th>Tutor</th></tr>
            <tr><td><xsl:value-of select="@BaseGroupID"/></td><td><xsl:value-of select="@DisplayName"/></td></tr>
          </table>
          <table>
            <tr><th>Person id</th><th>Group id</th><th>Name</th><th>House</th><th>AM</th><th>PM</th></tr>
            <xsl:for-each select="Attendees/Attendee">
              <tr>
                <td><xsl:value-of select="@StudentID"/></td>
                <td><xsl:value-of select="@BaseGroupID"/></td>
                <td><xsl:value-of select="@DisplayName"/></td>
                <td><xsl:value-of select="@House"/></td>
                <td><xsl:value-of select="@AM"/></td>
                <td><xsl:value-of select="@PM"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
