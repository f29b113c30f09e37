/*
 * Takes the PBX settings from SipAdapterConfiguration, throwing at construction when they are
 * absent, and logs them once.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.SipAdapter.Configuration;

public class OnPremSipAdapterPbxConfig : ISipAdapterPbxConfig
{
    public PbxConfiguration Pbx { get; }

    public OnPremSipAdapterPbxConfig(SipAdapterConfiguration sipAdapterConfiguration, ILogger<OnPremSipAdapterPbxConfig> logger)
    {
        ArgumentNullException.ThrowIfNull(sipAdapterConfiguration.Pbx);

        Pbx = sipAdapterConfiguration.Pbx;
        // ToString prints the word password but not its value, so the secret is not written here.
        logger.LogInformation(Pbx.ToString());
    }
}
