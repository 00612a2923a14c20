<?xml version="1.0" encoding="utf-8"?>
<!-- Post Registration Absence: per group, lessons missed after registration, with the total and the groups'
     missing-mark notes. -->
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
          <tr><th>Start date</th><th>End date</th></tr>
          <tr><td><xsl:value-of select="//Parameter/@StartDate"/></td><td><xsl:value-of select="//Parameter/@EndDate"/></td></tr>
        </table>
        <table>
          <tr><th>Group</th><th>Authorised</th><th>Unauthorised</th><th>Unexplained</th></tr>
          <xsl:for-each select="//Header/PostRegAbsence">
            <tr>
              <td><xsl:value-of select="@GroupName"/></td>
              <td><xsl:value-of select="@Authorised"/></td>
              <td><xsl:value-of select="@Unauthorised"/></td>
              <td><xsl:value-of select="@Unexplained"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <table>
          <tr><th>Group id</th><th>Missing marks</th></tr>
          <xsl:for-each select="//Header/MissingMark">
            <tr><td><xsl:value-of select="@BaseGroupID"/></td><td><xsl:value-of select="@MissingMarks"/></td></tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
