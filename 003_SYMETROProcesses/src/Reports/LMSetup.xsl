<?xml version="1.0" encoding="utf-8"?>
<!-- Lesson monitor setup: the options, the period columns, and each day's periods with their register links. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head>
        <title>Lesson Monitor Setup</title>
        <link rel="stylesheet" type="text/css" href="AttendanceStyleSheet.css"/>
      </head>
      <body>
        <h1>Lesson Monitor Setup</h1>
        <xsl:for-each select="//Parameter">
          <table>
            <tr><th>Copy AM</th><th>Copy PM</th><th>Update AM</th><th>Update PM</th><th>AM update mark</th><th>PM update mark</th><th>Copy reason</th><th>Earliest AM</th><th>Earliest PM</th></tr>
            <tr>
              <td><xsl:value-of select="@CopyAM"/></td>
              <td><xsl:value-of select="@CopyPM"/></td>
              <td><xsl:value-of select="@AutoAM"/></td>
              <td><xsl:value-of select="@AutoPM"/></td>
              <td><xsl:value-of select="@AutoValueAM"/></td>
              <td><xsl:value-of select="@AutoValuePM"/></td>
              <td><xsl:value-of select="@CopyReason"/></td>
              <td><xsl:value-of select="@EarliestAM"/></td>
              <td><xsl:value-of select="@EarliestPM"/></td>
            </tr>
          </table>
        </xsl:for-each>
        <table>
          <tr>
            <th>Day</th><th>Day id</th>
            <xsl:for-each select="//Period"><th><xsl:value-of select="@PeriodName"/></th></xsl:for-each>
          </tr>
          <xsl:for-each select="//Day">
            <tr>
              <td><xsl:value-of select="@DayName"/></td>
              <td><xsl:value-of select="@DayID"/></td>
              <xsl:for-each select="PeriodPattern">
                <td>session <xsl:value-of select="@AMPM"/>, register <xsl:value-of select="@SessionLink"/></td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
