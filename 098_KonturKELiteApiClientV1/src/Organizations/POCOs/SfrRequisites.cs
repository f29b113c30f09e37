/*
 * SFR block of an organization, holding only a signing certificate.
 */
using Kontur.KELite.Api.Client.V1.Common.POCOs;

namespace Kontur.KELite.Api.Client.V1.Organizations.POCOs
{
    public class SfrRequisites
    {
        public CertificateDto SignCertificate { get; set; }
    }
}
