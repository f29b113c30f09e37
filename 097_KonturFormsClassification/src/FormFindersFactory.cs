/*
 * Builds the candidate finders for one input stream according to its content type. Each finder
 * reads the stream in its constructor, so all the readers run while the list is built, in list
 * order. External properties reach only the format-property finders.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Kontur.FormsClassification.Resolver.FileReaders;
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification
{
    internal static class FormFindersFactory
    {
        internal static IEnumerable<IFormFinder> GetFormFinders(Stream stream, ContentType contentType, IClassification classification, IDictionary<string, string> externalProperties, ILog log)
        {
            var result = new List<IFormFinder>();
            switch (contentType)
            {
                case ContentType.Xml:
                    // XML content is read as XML, trying windows-1251 first and then UTF-8.
                    result.Add(new FormatPropertiesFormFinder(new XmlFileReader(stream, Encoding.GetEncoding(1251), classification), log, externalProperties));
                    result.Add(new FormatPropertiesFormFinder(new XmlFileReader(stream, Encoding.UTF8, classification), log, externalProperties));
                    break;
                // Any non-XML content gets a format-3 text reader in code page 866, a UTF-16 XML
                // reader, and a line-based text finder reading code page 1251.
                default:
                    result.Add(new FormatPropertiesFormFinder(new Format3TxtFileReader(stream, Encoding.GetEncoding(866), classification), log, externalProperties));
                    result.Add(new FormatPropertiesFormFinder(new XmlFileReader(stream, Encoding.GetEncoding("utf-16"), classification), log, externalProperties));
                    result.Add(new TxtContentFormFinder(new StringsTxtFileReader(stream, Encoding.GetEncoding(1251), classification), log));
                    break;
            }
            return result;
        }
    }
}
