/*
 * Converts line-based text read as code page 866 into a flat XML document under a "file" root.
 * Marker lines "@@@", "===" and "###" become "ending" elements carrying the line as value. Every
 * other line becomes a "node" element with lexeme and value taken around the colon. GetStream
 * returns the result, headed by a windows-1251 declaration, encoded as windows-1251 bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties
{
    internal static class TransformTxtToXml
    {
        private const string declaration = @"<?xml version='1.0' encoding='windows-1251'?>";

        public static Stream GetStream(Stream content)
        {
            var xml = LinearTransform(content);
            return new MemoryStream(Encoding.GetEncoding(1251).GetBytes(xml));
        }

        public static string LinearTransform(Stream content)
        {
            try
            {
                content.Seek(0, SeekOrigin.Begin);
                var xDocument = new XElement("file");
                foreach (var line in new StreamReader(content, Encoding.GetEncoding(866)).Lines())
                {
                    if (line == "@@@" || line == "===" || line == "###")
                    {
                        var endingElement = new XElement("ending");
                        endingElement.SetAttributeValue("value", line);
                        xDocument.Add(endingElement);
                    }
                    else
                    {
                        // Split cuts at every colon but only the first two parts are kept, so
                        // "A:b:c" gives lexeme "A" and value "b". A line without a colon gets an
                        // empty value.
                        var lineParts = line.Contains(":") ? line.Split(':') : new[] { line, "" };
                        var nodeElement = new XElement("node");
                        nodeElement.SetAttributeValue("lexeme", lineParts[0]);
                        nodeElement.SetAttributeValue("value", lineParts[1]);
                        xDocument.Add(nodeElement);
                    }
                }
                // XElement's string form has no XML declaration, so it is prepended here to match
                // the 1251 bytes GetStream produces.
                return declaration + xDocument;
            }
            catch (Exception)
            {
                // Any failure while rewinding, reading or building the XML surfaces as this single
                // exception.
                throw new InvalidOperationException("BadTxtFileException");
            }
        }

        /// <summary>
        /// Yields lines lazily until ReadLine reports the end of input with null.
        /// </summary>
        private static IEnumerable<string> Lines(this TextReader source)
        {
            while (true)
            {
                var line = source.ReadLine();
                if (line == null)
                    break;
                yield return line;
            }
        }
    }
}
