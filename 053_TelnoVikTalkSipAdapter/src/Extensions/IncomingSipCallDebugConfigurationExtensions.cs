using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Client;

namespace TelnoVik.Talk.SipAdapter.Extensions;

public static class IncomingSipCallDebugConfigurationExtensions
{
    /// <summary>
    /// Returns null when the section is absent rather than an object with empty fields.
    /// </summary>
    public static SipCallDebugConfig? ToSipCallDebugConfig(this IncomingSipCallDebugConfiguration? configuration)
    {
        if (configuration == null)
        {
            return null;
        }

        // Both properties are copied as is, so either may still be null.
        return new SipCallDebugConfig
        {
            SipNumberPrefix = configuration.SipNumberPrefix,
            StaticRoomName = configuration.StaticRoomName,
        };
    }
}
