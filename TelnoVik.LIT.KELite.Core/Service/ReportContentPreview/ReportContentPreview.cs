// TelnoVik.LIT.KELite.Core.Service.ReportContentPreview: the text a report (a formalized XML document) is shown in: the
// plain text form of its format, made from the XML by the document model's transform (part 102's AnotherForm).
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.KELite.Core.Service.ReportContentPreview
{
    /// <summary>A report document whose content can be previewed as text.</summary>
    public interface IReport : IDocument
    {
    }

    public interface IReportContentPreviewProvider
    {
        /// <summary>The preview of the report; null when its content is not there or is not a report the transform reads.</summary>
        ReportContentPreview GetOrDefault(IReport report);
    }

    public class ReportContentPreview
    {
        public ReportContentPreview(string preview)
        {
            Preview = preview;
        }

        public string Preview { get; }
    }
}

namespace TelnoVik.LIT.KELite.Core.Service.ReportContentPreview
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Xml;
    using log4net;
    using TelnoVik.LIT.DOM;

    /// <summary>Each report is read once; its preview is kept while the program runs.</summary>
    public class ReportContentPreviewProvider : IReportContentPreviewProvider
    {
        private readonly ConcurrentDictionary<Guid, ReportContentPreview> previews = new ConcurrentDictionary<Guid, ReportContentPreview>();

        public ReportContentPreview GetOrDefault(IReport report)
        {
            if (report == null) throw new ArgumentNullException(nameof(report));
            if (!report.HasContent())
                return null;
            if (previews.TryGetValue(report.Id, out var kept))
                return kept;
            try
            {
                var xml = new XmlDocument();
                using (var content = new MemoryStream(report.GetContent()))
                    xml.Load(content);
                return previews[report.Id] = new ReportContentPreview(AnotherForm.GetFuf(xml.OuterXml));
            }
            catch (Exception exception) when (exception is XmlException || exception is System.Xml.Xsl.XsltException || exception is IOException)
            {
                log.Warn($"Не удалось получить текст отчёта {report.FileName}", exception);
                return null;
            }
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
