/*
 * Docflow description for an FSS 4 report, with Gfv kept as a string and a registration number,
 * both set through the constructor.
 */
namespace KE.API.ExternDocflowServiceV2.DocflowDescriptions
{
    public class Fss4ReportDocflowDescription : IDocflowDescription
    {
        public Fss4ReportDocflowDescription(string gfv, string registrationNumber)
        {
            Gfv = gfv;
            RegistrationNumber = registrationNumber;
        }

        public string Gfv { get; set; }
        public string RegistrationNumber { get; set; }
    }
}
