/*
 * Availability flag for client telemetry; CreateDefault returns it disabled, as does the
 * parameterless constructor.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ClientsTelemetryFeatureLimit : FeatureLimit, IFeatureLimit<ClientsTelemetryFeatureLimit>
{
    public ClientsTelemetryFeatureLimit()
    {
    }

    public ClientsTelemetryFeatureLimit(bool available) : base(available)
    {
    }

    public static ClientsTelemetryFeatureLimit CreateDefault()
    {
        return new ClientsTelemetryFeatureLimit(false);
    }
}
