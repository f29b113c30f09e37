<?xml version="1.0" encoding="utf-8"?>
<!-- EgrulSaver: the data tree of an EGRUL request (each node's value in its "value" attribute, the
     root tagged with its schema) written as the request file: the same elements, each value as the
     element's text. Plainest working form. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="windows-1251" indent="yes" />
  <xsl:template match="*">
    <xsl:element name="{local-name()}">
      <xsl:value-of select="@value" />
      <xsl:apply-templates select="*" />
    </xsl:element>
  </xsl:template>
</xsl:stylesheet>
