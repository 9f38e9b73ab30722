<?xml version="1.0" encoding="utf-8"?>
<!-- A sample's detail page from its metadata (namespace of SampleDeserializer). The page is
     written to HtmlTemp, where GettingStartedViewModel copies the state images (new.png,
     updated.png) from Resources\Images and HtmlHelper the screenshots, below it at ImagePath.
     Links open through window.external.HandleLink (ScriptingHelper). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:sdk="http://www.telerik.com/OpenAccess/SDK" exclude-result-prefixes="sdk">
  <!-- No head element: the HTML writer would put the string's charset (UTF-16) in it. -->
  <xsl:output method="html" encoding="utf-8" />

  <xsl:template match="/">
    <html>
      <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
      <style>body { font-family: Segoe UI, sans-serif; font-size: 12px; } th { text-align: left; padding-right: 12px; } img.screenshot { max-width: 100%; }</style>
      <body>
        <xsl:apply-templates select="//sdk:SDKSample" />
      </body>
    </html>
  </xsl:template>

  <xsl:template match="sdk:SDKSample">
    <h1>
      <xsl:value-of select="sdk:ShortName" />
      <xsl:if test="normalize-space(sdk:State)">
        <xsl:text> </xsl:text>
        <img src="{sdk:State}.png" alt="{sdk:State}" />
      </xsl:if>
    </h1>
    <p><xsl:value-of select="sdk:Description" /></p>
    <table>
      <tr><th>Language</th><td><xsl:value-of select="sdk:Language" /></td></tr>
      <tr><th>Complexity</th><td><xsl:value-of select="sdk:Complexity" /></td></tr>
      <tr>
        <th>Areas</th>
        <td>
          <xsl:for-each select="sdk:Areas/sdk:Area">
            <xsl:if test="position() &gt; 1">, </xsl:if>
            <xsl:value-of select="." />
          </xsl:for-each>
        </td>
      </tr>
    </table>
    <xsl:if test="sdk:SampleInfo/sdk:Requirements/sdk:Requirement">
      <h2>Requirements</h2>
      <ul>
        <xsl:for-each select="sdk:SampleInfo/sdk:Requirements/sdk:Requirement">
          <li>
            <a href="{sdk:URL}" onclick="window.external.HandleLink(this.href); return false;">
              <xsl:value-of select="sdk:Name" />
            </a>
            <xsl:text>: </xsl:text>
            <xsl:value-of select="sdk:Description" />
          </li>
        </xsl:for-each>
      </ul>
    </xsl:if>
    <xsl:variable name="imagePath" select="translate(sdk:ImagePath, '\', '/')" />
    <xsl:for-each select="//sdk:Screenshot">
      <p><img class="screenshot" src="{$imagePath}/{.}" alt="{.}" /></p>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
