<?xml version="1.0" encoding="utf-8"?>
<!-- Missed Curriculum: per group, the pupils' missed sessions and the lessons (and tutors) in them. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//Parameter/@Title"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="//Parameter/@Title"/></h1>
        <table>
          <tr><th>Start date</th><th>End date</th><th>Scope</th><th>Sessions</th><th>Show house</th><th>Lesson columns</th></tr>
          <tr>
            <td><xsl:value-of select="//Parameter/@StartDate"/></td>
            <td><xsl:value-of select="//Parameter/@EndDate"/></td>
            <td><xsl:value-of select="//Parameter/@Scope"/></td>
            <td><xsl:value-of select="//Parameter/@ScopeSelected"/></td>
            <td><xsl:value-of select="//Parameter/@ShowHouse"/></td>
            <td><xsl:value-of select="//Parameter/@MaxColumns"/></td>
          </tr>
        </table>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/></h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@MissingMark"/></td></tr>
          </table>
          <table>
            <tr>
              <th>Name</th><th>Reg group</th><th>House</th><th>Session</th>
              <xsl:for-each select="//Columns/Periods/Period"><th>Lesson <xsl:value-of select="position()"/></th></xsl:for-each>
            </tr>
            <xsl:for-each select="Attendees/Attendee/MissedCurriculum/MissedSessions">
              <tr>
                <td><xsl:value-of select="../../@DisplayName"/></td>
                <td><xsl:value-of select="../../@RegGroup"/></td>
                <td><xsl:value-of select="../../@House"/></td>
                <td><xsl:value-of select="Session"/></td>
                <xsl:for-each select="Periods/Period"><td><xsl:value-of select="."/></td></xsl:for-each>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
