<?xml version="1.0" encoding="utf-8"?>
<!-- A Getting Started tile, short: the titles of the first three items of one feed
     (content/channel). Links open through window.external.HandleLink (ScriptingHelper). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <!-- No head element: the HTML writer would put the string's charset (UTF-16) in it. -->
  <xsl:output method="html" encoding="utf-8" />

  <xsl:template match="/">
    <html>
      <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
      <style>body { font-family: Segoe UI, sans-serif; font-size: 12px; } li { margin-bottom: 4px; }</style>
      <body>
        <ul>
          <xsl:for-each select="content/channel/item[position() &lt;= 3]">
            <li>
              <a href="{link}" onclick="window.external.HandleLink(this.href); return false;">
                <xsl:value-of select="title" />
              </a>
            </li>
          </xsl:for-each>
        </ul>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
