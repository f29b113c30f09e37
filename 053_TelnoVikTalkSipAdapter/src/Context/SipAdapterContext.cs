/*
 * Uses TalkInternalApiKey, which AddSipAdapterSettings requires to be present in configuration.
 */
using TelnoVik.Talk.SipAdapter.Configuration;

namespace TelnoVik.Talk.SipAdapter.Context;

public class SipAdapterContext : ISipAdapterContext
{
    public string ApiKey { get; }

    public SipAdapterContext(SipAdapterConfiguration sipAdapterConfiguration)
    {
        ApiKey = sipAdapterConfiguration.TalkInternalApiKey;
    }
}
