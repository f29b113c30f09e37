/*
 * Adds cancelling an INVITE and a SIP domain to the ISipCall contract.
 */
using TelnoVik.Talk.Common.WebRtc;

namespace TelnoVik.Talk.Sip.Common.Sip;

public interface IIncomingSipCall : ISipCall
{
    void CancelInviteCall();
    string SipDomain { get; }
}
