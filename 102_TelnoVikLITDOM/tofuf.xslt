<?xml version="1.0" encoding="utf-8"?>
<!-- AnotherForm.GetFuf: the leaves (leaves.xslt) back to report text as ScanerAllForms reads it:
     one "name:value" line a leaf, the file closed by "===", each line ended by CRLF. Plainest
     working form. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8" />
  <xsl:template match="/">
    <xsl:for-each select="//leaf">
      <xsl:value-of select="concat(@name, ':', @value, '&#13;&#10;')" />
    </xsl:for-each>
    <xsl:text>===&#13;&#10;</xsl:text>
  </xsl:template>
</xsl:stylesheet>
