/*
 * Takes the key from OnPremApiKey and throws at construction when it is null; an empty value
 * passes here but then matches no request.
 */
using System;
using TelnoVik.Talk.SipAdapter.Configuration;

namespace TelnoVik.Talk.SipAdapter.Context;

public class OnPremSipAdapterContext : ISipAdapterContext
{
    public string ApiKey { get; }

    public OnPremSipAdapterContext(SipAdapterConfiguration sipAdapterConfiguration)
    {
        ArgumentNullException.ThrowIfNull(sipAdapterConfiguration.OnPremApiKey, nameof(sipAdapterConfiguration.OnPremApiKey));
        ApiKey = sipAdapterConfiguration.OnPremApiKey;
    }
}
