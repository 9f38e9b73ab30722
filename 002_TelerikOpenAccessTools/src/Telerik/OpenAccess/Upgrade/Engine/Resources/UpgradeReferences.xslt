<?xml version="1.0" encoding="utf-8"?>
<!-- Renders the upgrade log that Services/Logging/LoggerService writes (UpgradeLog/Events/Event) as
     a page; the log's stylesheet instruction points here, and the page's style and images are
     deployed beside this file, in the _ConvertModelWizard_Files folder next to the log. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/UpgradeLog">
    <html>
      <head>
        <title>Upgrade References Log</title>
        <link rel="stylesheet" type="text/css" href="_ConvertModelWizard_Files/UpgradeReferences.css" />
      </head>
      <body>
        <h1>Upgrade References Log</h1>
        <table>
          <tr><th></th><th>Action</th><th>Item</th><th>Message</th></tr>
          <xsl:for-each select="Events/Event">
            <tr class="{@EventType}">
              <td><img src="_ConvertModelWizard_Files/{@EventType}.png" alt="{@EventType}" /></td>
              <td><xsl:value-of select="@Action" /></td>
              <td><xsl:value-of select="@SourceItem" /></td>
              <td class="message"><xsl:value-of select="@Message" /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
