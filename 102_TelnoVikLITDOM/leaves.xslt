<?xml version="1.0" encoding="utf-8"?>
<!-- AnotherForm.GetXml: the report's data tree as the list of its leaves, in document order, each
     with its node's name and value. Plainest working form. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8" indent="yes" />
  <xsl:template match="/">
    <leaves>
      <xsl:for-each select="//*[not(*)]">
        <leaf name="{local-name()}" value="{@value}" />
      </xsl:for-each>
    </leaves>
  </xsl:template>
</xsl:stylesheet>
