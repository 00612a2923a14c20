<?xml version="1.0" encoding="utf-8"?>
<!-- Persistent Absence Report - Details: per group and date range (cumulative), the pupils at or over the
     threshold with their absent sessions, with the school's details and the ranges' session thresholds. -->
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
        <xsl:for-each select="//SchoolDetails">
          <h2><xsl:value-of select="@ReportHeader"/></h2>
          <table>
            <tr><th>School</th><th><xsl:value-of select="@SchoolNumberText"/></th><th>Head teacher</th><th>Telephone</th><th>Email</th><th>Scope</th><th>Show house</th><th>Columns</th><th>Column span</th></tr>
            <tr>
              <td><xsl:value-of select="@SchoolName"/></td>
              <td><xsl:value-of select="@SchoolNumber"/></td>
              <td><xsl:value-of select="@HeadTeacher"/></td>
              <td><xsl:value-of select="@Telephone"/></td>
              <td><xsl:value-of select="@Email"/></td>
              <td><xsl:value-of select="@Scope"/></td>
              <td><xsl:value-of select="@ShowHouse"/></td>
              <td><xsl:value-of select="@MaxCols"/></td>
              <td><xsl:value-of select="@ColSpan"/></td>
            </tr>
          </table>
        </xsl:for-each>
        <table>
          <tr><th>Threshold (%)</th></tr>
          <tr><td><xsl:value-of select="//Threshold/@Percentage1"/></td></tr>
        </table>
        <table>
          <tr><th>Id</th><th>Range</th><th>From</th><th>To</th><th>Columns</th><th>Range count</th><th>Ranges</th><th>First five terms</th></tr>
          <xsl:for-each select="//Terms/Group/Term">
            <tr>
              <td><xsl:value-of select="@Id"/></td>
              <td><xsl:value-of select="@Code"/></td>
              <td><xsl:value-of select="@StartDate"/></td>
              <td><xsl:value-of select="@EndDate"/></td>
              <td><xsl:value-of select="@Cols"/></td>
              <td><xsl:value-of select="@Column1"/></td>
              <td><xsl:value-of select="@labelText"/></td>
              <td><xsl:value-of select="@Column2"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="//BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <xsl:for-each select="AbsenceDetails/Group/AbsenceDetail">
            <h3><xsl:value-of select="@Id"/>. <xsl:value-of select="@ColumnHeader"/>: <xsl:value-of select="@From"/> - <xsl:value-of select="@To"/></h3>
            <table>
              <tr><th>Name</th><th>House</th><th>Gender</th><th>Year group</th><th><xsl:value-of select="@ColumnText1"/>&#160;<xsl:value-of select="@ColumnText2"/></th></tr>
              <xsl:for-each select="Students/Student">
                <tr>
                  <td><xsl:value-of select="@DisplayName"/></td>
                  <td><xsl:value-of select="@House"/></td>
                  <td><xsl:value-of select="@Gender"/></td>
                  <td><xsl:value-of select="@YearGroup"/></td>
                  <td><xsl:value-of select="@AbsentSessions"/></td>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
