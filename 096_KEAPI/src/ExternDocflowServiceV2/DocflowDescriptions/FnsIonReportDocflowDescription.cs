/*
 * Docflow description for an FNS ION report: integer Gfv, recipient, final recipient and service
 * code.
 */
namespace KE.API.ExternDocflowServiceV2.DocflowDescriptions
{
    public class FnsIonReportDocflowDescription : IDocflowDescription
    {
        public int Gfv { get; set; }

        public string Recipient { get; set; }

        public string FinalRecipient { get; set; }
        public string ServiceCode { get; set; }
    }
}
