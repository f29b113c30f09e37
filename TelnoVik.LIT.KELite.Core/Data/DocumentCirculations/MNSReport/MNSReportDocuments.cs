// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.MNSReport: the inspection's documents of a report of the earlier
// order, and the reading of its receipt.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using NHibernate.Mapping.ByCode.Conformist;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.MNSReport
{
    /// <summary>The inspection's protocol of the report's input check.</summary>
    public class Protocol : Document
    {
        public Protocol()
        {
            UserType = "Протокол";
        }
    }

    /// <summary>The inspection's notice about the report (the earlier order's information message).</summary>
    public class FnsGprNotification : Document
    {
        public FnsGprNotification()
        {
            UserType = "Информационное сообщение";
        }
    }

    /// <summary>
    /// Reads a receipt in the standard format (XML): the name of the file it was given for stands in its ИмяОбрФайла
    /// attribute (on any element). A receipt that is no XML or names no file gives no name.
    /// </summary>
    public class ConfirmationContentParser
    {
        private const string processedFileNameAttribute = "ИмяОбрФайла";

        public ConfirmationContentParser(byte[] content)
        {
            if (content == null) throw new ArgumentNullException(nameof(content));
            ReportName = FindReportName(content);
        }

        /// <summary>The report's file name; null when the receipt does not name it.</summary>
        public string ReportName { get; }

        private static string FindReportName(byte[] content)
        {
            XDocument document;
            try
            {
                using (var stream = new MemoryStream(content))
                using (var reader = XmlReader.Create(stream, new XmlReaderSettings {DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null}))
                    document = XDocument.Load(reader);
            }
            catch (XmlException)
            {
                return null;
            }
            var name = document.Descendants().Attributes(processedFileNameAttribute).Select(attribute => attribute.Value).FirstOrDefault(value => value.Length > 0);
            return name == null ? null : Path.GetFileName(name);
        }
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.MNSReport
{
    public class ProtocolMapping : SubclassMapping<Protocol>
    {
        public ProtocolMapping() => DiscriminatorValue(nameof(Protocol));
    }

    public class FnsGprNotificationMapping : SubclassMapping<FnsGprNotification>
    {
        public FnsGprNotificationMapping() => DiscriminatorValue(nameof(FnsGprNotification));
    }
}
