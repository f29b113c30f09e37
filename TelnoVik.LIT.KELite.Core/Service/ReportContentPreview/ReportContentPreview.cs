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
