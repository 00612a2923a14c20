<?xml version="1.0" encoding="utf-8"?>
<!-- School Holidays and Closures Planner: the school's holidays, training days and exceptional closures of one attendance year. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <xsl:variable name="school" select="//SchoolDetails"/>
    <html>
      <head>
        <title><xsl:value-of select="$school/@Title"/></title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="$school/@ReportHeader"/></h1>
        <table>
          <tr><th>School</th><th><xsl:value-of select="$school/@SchoolNumberText"/></th><th>Phase</th><th>Governance</th></tr>
          <tr>
            <td><xsl:value-of select="$school/@SchoolName"/></td>
            <td><xsl:value-of select="$school/@SchoolNumber"/></td>
            <td><xsl:value-of select="$school/@SchoolPhase"/></td>
            <td><xsl:value-of select="$school/@Governance"/></td>
          </tr>
        </table>
        <table>
          <tr><th>Pupils on roll</th><th>Teaching days</th><th>Training days</th><th>Holidays</th><th>Exceptional circumstances</th></tr>
          <tr>
            <td><xsl:value-of select="$school/@TotalOnRollPupils"/></td>
            <td><xsl:value-of select="$school/@TotalTeachingDays"/></td>
            <td><xsl:value-of select="$school/@TotalTeachingTrainingDays"/></td>
            <td><xsl:value-of select="$school/@TotalHolidays"/></td>
            <td><xsl:value-of select="$school/@TotalExceptionalCircumstances"/></td>
          </tr>
        </table>
        <h2>Training days</h2>
        <xsl:call-template name="days"><xsl:with-param name="days" select="//TrainingDays/TrainingDay"/></xsl:call-template>
        <h2>Holidays</h2>
        <xsl:call-template name="days"><xsl:with-param name="days" select="//HolidayDetails/HolidayDetail"/></xsl:call-template>
        <h2>Exceptional circumstances</h2>
        <xsl:call-template name="days"><xsl:with-param name="days" select="//ExceptionalCircumstances/ExceptionalCircumstance"/></xsl:call-template>
      </body>
    </html>
  </xsl:template>
  <xsl:template name="days">
    <xsl:param name="days"/>
    <table>
      <tr><th>Id</th><th>From</th><th>To</th><th>Description</th></tr>
      <xsl:for-each select="$days">
        <tr><td><xsl:value-of select="@id"/></td><td><xsl:value-of select="@event_start"/></td><td><xsl:value-of select="@event_end"/></td><td><xsl:value-of select="@description"/></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
