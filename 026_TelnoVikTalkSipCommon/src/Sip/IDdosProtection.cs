/*
 * Extends SIPSorcery's request protection contract with adding an IP endpoint to a whitelist.
 */
using SIPSorcery.SIP;

namespace TelnoVik.Talk.Sip.Common.Sip;

public interface IDdosProtection : ISipRequestProtection
{
    void AddEndpointWhiteList(System.Net.IPEndPoint endPoint);
}
