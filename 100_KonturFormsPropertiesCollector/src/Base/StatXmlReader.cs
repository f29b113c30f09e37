using System.IO;
using System.Xml;

namespace Kontur.Forms.PropertiesCollector.Base
{
    /// <summary>
    /// Reads a statistics report as sent (Fuf), which is XML itself; whitespace between elements
    /// is skipped.
    /// </summary>
    public class StatXmlReader : XmlTextReader
    {
        public StatXmlReader(Stream stream)
            : base(stream)
        {
            WhitespaceHandling = WhitespaceHandling.None;
        }
    }
}
