/*
 * Docflow description for a PFR report, holding Cu and a registration number set through the
 * constructor and still writable afterwards.
 */
namespace KE.API.ExternDocflowServiceV2.DocflowDescriptions
{
    public class PfrReportDocflowDescription : IDocflowDescription
    {
        public PfrReportDocflowDescription(string cu, string registrationNumber)
        {
            Cu = cu;
            RegistrationNumber = registrationNumber;
        }

        public string Cu { get; set; }
        public string RegistrationNumber { get; set; }
    }
}
