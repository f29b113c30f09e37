/*
 * Reads the auth token from a SIP request through GetAuthToken and succeeds only when that token
 * is non-empty, returning it as the key.
 */
using SIPSorcery.SIP;
using TelnoVik.Talk.Sip.Common.Extensions;

namespace TelnoVik.Talk.SipAdapter;

public class ApiKeyManager: IApiKeyManager
{
    public bool TryGetApiKey(SIPRequest sipRequest, out string apiKey)
    {
        apiKey = null;
        var apiKeyF = sipRequest.GetAuthToken();
        if (string.IsNullOrEmpty(apiKeyF))
            return false;
        apiKey = apiKeyF;
        return true;
    }

}
