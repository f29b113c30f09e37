/*
 * FSS block of an organization: a registration number and a signing certificate.
 */
using Kontur.KELite.Api.Client.V1.Common.POCOs;

namespace Kontur.KELite.Api.Client.V1.Organizations.POCOs
{
    public class FssRequisites
    {
        public string RegistrationNumber { get; set; }

        public CertificateDto SignCertificate { get; set; }
    }
}
