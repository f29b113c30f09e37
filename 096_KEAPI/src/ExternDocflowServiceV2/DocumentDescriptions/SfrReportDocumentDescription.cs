/*
 * Per-document description for an SFR report, carrying only an integer Gfv.
 */
namespace KE.API.ExternDocflowServiceV2.DocumentDescriptions
{
    public class SfrReportDocumentDescription : DocumentDescription
    {
        public int Gfv { get; set; }
    }
}
