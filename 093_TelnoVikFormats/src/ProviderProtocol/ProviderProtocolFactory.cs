/*
 * Turns an XML error log into a ProviderProtocol carrying an overall check result and an HTML
 * report. The stream and byte-array entry points load the XML, deserialize it as an ErrorLog and
 * pass it to one private builder. That builder asks CalculateCheckResult for the verdict and
 * FormatText for the page. The page lists errors before warnings, and each entry is followed by
 * its source, which for tree-node sources is rendered recursively as nested lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

using TelnoVik.LIT.DOM;
using TelnoVik.LIT.DOM.Helpers;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats.ProviderProtocol
{
    public class ProviderProtocolFactory : IDocumentsFactory<ProviderProtocol>
    {
        /// <summary>
        /// A shortcut that delegates with no input properties and the legacy-formats mode.
        /// </summary>
        public ProviderProtocol Create(Stream content, string propertiesScenario = null)
        {
            return Create(content, null, DocumentsFactoryMode.LegacyFormats, null, propertiesScenario);
        }

        public ProviderProtocol Create(Stream content, IEnumerable<PropEntry> inputProperties, DocumentsFactoryMode mode = DocumentsFactoryMode.LegacyFormats, ILog log = null, string propertiesScenario = null)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            // With no resolver, external resources referenced by the XML are not fetched while
            // loading.
            var xmlDocument = new XmlDocument { XmlResolver = null };
            // Malformed content makes Load throw XmlException before any ErrorLog is built.
            xmlDocument.Load(content);

            return Create(ErrorLog.Deserialize(xmlDocument));
        }

        public ProviderProtocol Create(byte[] content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            // The stream is disposed only after Create returns, by which time the XML is fully
            // loaded.
            using (var stream = new MemoryStream(content))
            {
                return Create(stream);
            }
        }

        private static ProviderProtocol Create(ErrorLog errorLog)
        {
            if (errorLog == null)
            {
                throw new ArgumentNullException(nameof(errorLog));
            }

            var result = CalculateCheckResult(errorLog);
            var text = FormatText(errorLog);

            return new ProviderProtocol(result, text);
        }

        private static CheckResult CalculateCheckResult(ErrorLog errorLog)
        {
            // Errors outrank warnings. Example: 1 error and 3 warnings give Error, 0 errors and 2
            // warnings give Warning, and neither gives OK.
            var groupByLevels = errorLog.CreateGroupByLevelSet();

            var errorCount = groupByLevels[ErrorLevel.Error];
            var warningCount = groupByLevels[ErrorLevel.Warning];

            if (errorCount.Count > 0)
            {
                return CheckResult.Error;
            }
			
            if (warningCount.Count > 0)
            {
                return CheckResult.Warning;
            }
			
            return CheckResult.OK;
        }

        private static string FormatText(ErrorLog errorLog)
        {
            var text = GetText(errorLog);
            // An empty log still yields a page, with a fixed no-errors message as its body.
            if (string.IsNullOrEmpty(text))
            {
                text = "Без ошибок и предупреждений";
            }

            // Wraps the body in a minimal HTML page whose meta tag declares UTF-8 content.
            return $"<!DOCTYPE html><html><head><meta http-equiv='content-type' content='text/html; charset=utf-8'></head><body>{text}</body></html>";
        }

        private static string GetText(ErrorLog errors)
        {
            var stringBuilder = new StringBuilder();
            // Non-error entries are held back so all errors print first, and each group keeps log
            // order. Every level other than Error is labelled a warning.
            var warnings = new List<Error>();
			
            foreach (Error error in errors)
            {
                if (error.Level == ErrorLevel.Error)
                {
                    // Descriptions are HTML-encoded so any markup in them shows as text instead of
                    // altering the page.
                    stringBuilder.AppendFormat("<p><b>Ошибка</b>: {0}</p>", WebUtility.HtmlEncode(error.Description));
                    AppendErrorSource(stringBuilder, error.Source);
                }
                else
                {
                    warnings.Add(error);
                }
            }
            foreach (Error warning in warnings)
            {
                stringBuilder.AppendFormat("<p><b>Предупреждение</b>: {0}</p>", WebUtility.HtmlEncode(warning.Description));
                AppendErrorSource(stringBuilder, warning.Source);
            }
			
            return stringBuilder.ToString();
        }

        private static void AppendErrorSource(StringBuilder stringBuilder, ErrorSource errorSource)
        {
            // Three cases: tree-node sources become nested lists, string sources become one italic
            // line, and anything else, including null, gets a fixed no-location note.
            if (errorSource is TreeNodeErrorSource)
            {
                XmlElement xmlElement = (errorSource as TreeNodeErrorSource).DataTreeNodeDescriptionElement;
                ProcessTreeNodeErrorSourceElement(stringBuilder, xmlElement);
            }
            else if (errorSource is StringErrorSource)
            {
                stringBuilder.AppendFormat("<ul><i>{0}</i></ul>", WebUtility.HtmlEncode((errorSource as StringErrorSource).Description));
            }
            else
            {
                stringBuilder.Append("<ul><i>нет информации о местоположении</i></ul>");
            }
        }

        private static void ProcessTreeNodeErrorSourceElement(StringBuilder stringBuilder, XmlNode xmlNode)
        {
            // Text and other non-element nodes have no attributes collection, so attribute lookup
            // tolerates a missing collection, and Maybe.Return tolerates a missing attribute.
            XmlAttribute attribute = xmlNode.Attributes?["name"];
            // Walks the element depth-first. Only nodes with a non-empty name attribute open a
            // list item, and unnamed nodes pass their children straight through. Example: A
            // containing an unnamed wrapper that holds B gives
            // "<ul><li><i>A<ul><li><i>B</i></li></ul></i></li></ul>".
            bool print = !string.IsNullOrEmpty(Maybe.Return(attribute, a => a.Value));
            if (print)
            {
                stringBuilder.AppendFormat("<ul><li><i>{0}", WebUtility.HtmlEncode(attribute.Value));
            }
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                ProcessTreeNodeErrorSourceElement(stringBuilder, childNode);
            }
            // Closes only what this call opened, which keeps the nesting balanced across the
            // recursion.
            if (print)
            {
                stringBuilder.Append("</i></li></ul>");
            }
        }
    }
}
