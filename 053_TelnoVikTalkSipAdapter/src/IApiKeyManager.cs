/*
 * Looks up an API key for an incoming SIP request, reporting success through the return value.
 */
using SIPSorcery.SIP;

namespace TelnoVik.Talk.SipAdapter;

public interface IApiKeyManager
{
    bool TryGetApiKey(SIPRequest sipRequest, out string apiKey);
}
