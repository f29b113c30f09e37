/*
 * Supplies the same API key from adapter configuration for every SIP request and ignores the
 * request itself. It fails only when OnPremApiKey is null or empty, and in that case the out value
 * stays null.
 */
using SIPSorcery.SIP;
using TelnoVik.Talk.SipAdapter.Configuration;

namespace TelnoVik.Talk.SipAdapter;

public class OnPremApiKeyManager : IApiKeyManager
{
    private readonly SipAdapterConfiguration _adapterConfiguration;

    public OnPremApiKeyManager(SipAdapterConfiguration adapterConfiguration)
    {
        _adapterConfiguration = adapterConfiguration;
    }

    public bool TryGetApiKey(SIPRequest sipRequest, out string apiKey)
    {
        apiKey = null;
        if (string.IsNullOrEmpty(_adapterConfiguration.OnPremApiKey)) 
            return false;
        apiKey = _adapterConfiguration.OnPremApiKey;
        return true;
    }
}
