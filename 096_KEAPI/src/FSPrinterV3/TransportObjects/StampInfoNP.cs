/*
 * Stamp data adding a provider certificate and provider name.
 */
namespace KE.API.FSprinterV3.TransportObjects
{
    public class StampInfoNP : StampInfoBase
    {
        public InputContent ProviderCertificate { get; set; }

        public string ProviderName { get; set; }
    }
}
