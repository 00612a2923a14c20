<?xml version="1.0" encoding="utf-8"?>
<!-- Persistent Absence Report - Summary: per group and threshold, the pupils at or over the threshold in each
     date range of the year (cumulative), with the school's details and the ranges' session thresholds. -->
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
          <tr><th>Threshold 1 (%)</th><th>Threshold 2 (%)</th></tr>
          <tr><td><xsl:value-of select="//Threshold/@Percentage1"/></td><td><xsl:value-of select="//Threshold/@Percentage2"/></td></tr>
        </table>
        <xsl:for-each select="//Terms">
          <h2>Date ranges at <xsl:value-of select="Term/@Percentage"/>%</h2>
          <table>
            <tr><th>Range</th><th>From</th><th>To</th><th>Columns</th><th>Range count</th><th>Terms</th><th>Ranges</th><th>First five terms</th></tr>
            <xsl:for-each select="Term">
              <tr>
                <td><xsl:value-of select="@Code"/></td>
                <td><xsl:value-of select="@StartDate"/></td>
                <td><xsl:value-of select="@EndDate"/></td>
                <td><xsl:value-of select="@Cols"/></td>
                <td><xsl:value-of select="@Column1"/></td>
                <td><xsl:value-of select="@Column2"/></td>
                <td><xsl:value-of select="@labelText"/></td>
                <td><xsl:value-of select="@Column3"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/> (<xsl:value-of select="@BaseGroupID"/>)</h2>
          <table>
            <tr><th>Threshold (%)</th><th>Column</th><th>Range</th><th>From</th><th>To</th><th>Pupils for the ranges</th><th>Pupils for the first five terms</th></tr>
            <xsl:for-each select="AbsenceDetails/AbsenceDetail">
              <tr>
                <td><xsl:value-of select="@Percentage"/></td>
                <td><xsl:value-of select="@Id"/></td>
                <td><xsl:value-of select="@ColumnHeader"/></td>
                <td><xsl:value-of select="@From"/></td>
                <td><xsl:value-of select="@To"/></td>
                <td><xsl:value-of select="@Column1"/></td>
                <td><xsl:value-of select="@Column2"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
