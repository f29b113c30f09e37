/*
 * Stamp data adding signer organization, report id and protocol status to the base.
 */
namespace KE.API.FSprinterV3.TransportObjects
{
    public class StampInfoKO : StampInfoBase
    {
        public string SignerOrganization { get; set; }

        public string FssReportId { get; set; }

        public ProtocolStatus ProtocolStatus { get; set; }
    }
}
