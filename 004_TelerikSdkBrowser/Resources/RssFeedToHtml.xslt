<?xml version="1.0" encoding="utf-8"?>
<!-- A Getting Started tile, full: every item of one feed (content/channel) with its date and
     description. Links open through window.external.HandleLink (ScriptingHelper). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <!-- No head element: the HTML writer would put the string's charset (UTF-16) in it. -->
  <xsl:output method="html" encoding="utf-8" />

  <xsl:template match="/">
    <html>
      <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
      <style>body { font-family: Segoe UI, sans-serif; font-size: 12px; } h3 { margin: 8px 0 2px 0; } .date { color: #777; }</style>
      <body>
        <xsl:for-each select="content/channel/item">
          <h3>
            <a href="{link}" onclick="window.external.HandleLink(this.href); return false;">
              <xsl:value-of select="title" />
            </a>
          </h3>
          <div class="date"><xsl:value-of select="pubDate" /></div>
          <div><xsl:value-of select="description" disable-output-escaping="yes" /></div>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
