<?xml version="1.0" encoding="utf-8"?>
<!-- Meal List Report: per group the meals taken by the pupils present, with free school meals, and the per-pupil summary. -->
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
        <xsl:for-each select="//Parameter">
          <table>
            <tr><th>Date</th><th>Session</th><th>Scope</th><th>Present codes</th><th>Show house</th></tr>
            <tr><td><xsl:value-of select="@StartDate"/></td><td><xsl:value-of select="@SessionType"/></td><td><xsl:value-of select="@Scope"/></td><td><xsl:value-of select="@Codes"/></td><td><xsl:value-of select="@ShowHouse"/></td></tr>
          </table>
        </xsl:for-each>
        <xsl:for-each select="//Header/BaseGroup">
          <h2><xsl:value-of select="@BaseGroupDescription"/></h2>
          <table>
            <tr><th>Missing marks</th></tr>
            <tr><td><xsl:value-of select="@MissingMark"/></td></tr>
          </table>
          <table>
            <tr><th>Meal code</th><th>Meal</th><th>Present</th><th>Free school meals</th></tr>
            <xsl:for-each select="MealListData/MealList">
              <tr><td><xsl:value-of select="@MealCode"/></td><td><xsl:value-of select="@MealDescription"/></td><td><xsl:value-of select="@TotalPresent"/></td><td><xsl:value-of select="@TotalFreeSchoolMeals"/></td></tr>
            </xsl:for-each>
          </table>
          <xsl:if test="MealListData/MealListSummary">
            <table>
              <tr><th>Name</th><th>Group</th><th>House</th><th>Meal code</th><th>Mark</th><th>Free school meals</th></tr>
              <xsl:for-each select="MealListData/MealListSummary">
                <tr><td><xsl:value-of select="@DisplayName"/></td><td><xsl:value-of select="@Group"/></td><td><xsl:value-of select="@House"/></td><td><xsl:value-of select="@MealCode"/></td><td><xsl:value-of select="@AttendanceMark"/></td><td><xsl:value-of select="@FreeSchoolMealEligibility"/></td></tr>
              </xsl:for-each>
            </table>
          </xsl:if>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
