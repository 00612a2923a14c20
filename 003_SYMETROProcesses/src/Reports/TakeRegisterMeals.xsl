<?xml version="1.0" encoding="utf-8"?>
<!-- Take Dinner Register: each pupil's meal on each date of the register's meal grid, with the pupils' details. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title>Take Dinner Register</title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1>Take Dinner Register</h1>
        <table>
          <tr><th>Teacher</th><th>Event</th><th>Date</th><th>View</th><th>Type</th></tr>
          <xsl:for-each select="//Header/Parameters">
            <tr><td><xsl:value-of select="@Teacher"/></td><td><xsl:value-of select="@Event"/></td><td><xsl:value-of select="@Date"/></td><td><xsl:value-of select="@View"/></td><td><xsl:value-of select="@Type"/></td></tr>
          </xsl:for-each>
        </table>
        <h2>Meals</h2>
        <table>
          <tr>
            <th>Name</th>
            <xsl:for-each select="//Header/FixedColumns/FixedColumn"><th><xsl:value-of select="@DisplayName"/><xsl:if test="@IsUDF"> (UDF: <xsl:value-of select="@IsUDF"/>)</xsl:if></th></xsl:for-each>
            <xsl:for-each select="//Header/EventColumns/EventColumn"><th><xsl:value-of select="@DisplayName"/> (<xsl:value-of select="@Date"/>)</th></xsl:for-each>
          </tr>
          <xsl:for-each select="//Header/Attendees/Attendee">
            <xsl:variable name="pupil" select="."/>
            <tr>
              <td><xsl:value-of select="@Name"/></td>
              <xsl:for-each select="//Header/FixedColumns/FixedColumn">
                <xsl:variable name="column" select="@DisplayName"/>
                <td><xsl:value-of select="$pupil/@*[name() = $column]"/></td>
              </xsl:for-each>
              <xsl:for-each select="//Header/EventColumns/EventColumn">
                <xsl:variable name="date" select="@Date"/>
                <xsl:variable name="meal" select="//Header/Meals/Meal[@PersonID = $pupil/@PersonID and @MealDate = $date]"/>
                <td><xsl:value-of select="$meal/@Meal"/><xsl:if test="$meal/@ReadOnly = 'Y'"> (read only)</xsl:if></td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
        <h2>Pupils</h2>
        <table>
          <tr><th>Person id</th><th>Details</th></tr>
          <xsl:for-each select="//Header/Attendees/Attendee">
            <tr>
              <td><xsl:value-of select="@PersonID"/></td>
              <td><xsl:for-each select="@*[name() != 'PersonID']"><xsl:value-of select="name()"/>: <xsl:value-of select="."/><xsl:if test="position() != last()">; </xsl:if></xsl:for-each></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
