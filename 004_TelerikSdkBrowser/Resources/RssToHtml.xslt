<?xml version="1.0" encoding="utf-8"?>
<!-- The Community feeds page: the items of every merged feed (content/channel/item), each under
     its feed's title. Links open through window.external.HandleLink (ScriptingHelper). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <!-- No head element: the HTML writer would put the string's charset (UTF-16) in it. -->
  <xsl:output method="html" encoding="utf-8" />

  <xsl:template match="/">
    <html>
      <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
      <style>body { font-family: Segoe UI, sans-serif; font-size: 12px; } .item { margin-bottom: 12px; } .source, .date { color: #777; }</style>
      <body>
        <xsl:apply-templates select="//channel/item" />
      </body>
    </html>
  </xsl:template>

  <xsl:template match="item">
    <div class="item">
      <a href="{link}" onclick="window.external.HandleLink(this.href); return false;">
        <xsl:value-of select="title" />
      </a>
      <div>
        <span class="source"><xsl:value-of select="../title" /></span>
        <xsl:text> </xsl:text>
        <span class="date"><xsl:value-of select="pubDate" /></span>
      </div>
      <div><xsl:value-of select="description" disable-output-escaping="yes" /></div>
    </div>
  </xsl:template>
</xsl:stylesheet>
