/*
 * Body of the SIP number validation call: a number and its PIN.
 */
namespace TelnoVik.Talk.Client.Entities.Request
{
    public class EnsureSipNumberExistRequest
    {
        public string SipNumber { get; set; }
        public string PinCode { get; set; }
    }
}
