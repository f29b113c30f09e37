/*
 * Client telemetry flags with no extra data. The default is unavailable and disabled, and Create
 * sets both flags as given.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class ClientsTelemetryFeatureSettings : FeatureSettings
{
    public ClientsTelemetryFeatureSettings()
    {
    }

    private ClientsTelemetryFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public static ClientsTelemetryFeatureSettings CreateDefault()
        => new(false, false);

    public static ClientsTelemetryFeatureSettings Create(bool available, bool enabled)
        => new(available, enabled);
}
