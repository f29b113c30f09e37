/*
 * Holds whether the service menu feature is available and enabled, and converts between this
 * settings object and a pair made of a limit, which carries Available, and options, which carry
 * Enabled. Create(limit, options) joins the pair, and CreateLimit with CreateOptions splits it
 * again, so a round trip keeps both flags.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

[Obsolete($"Не используется. Не удаляю, чтобы не ломать обратную совместимость с данными в БД")]
[FeatureIdentity(FeatureType.ServiceMenu, ProductType.Vcs)]
public class ServiceMenuFeatureSettings : FeatureSettings, IFeatureSettings<ServiceMenuFeatureSettings, ServiceMenuFeatureLimit, ServiceMenuFeatureOptions>
{
    [JsonConstructor]
    internal ServiceMenuFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public static ServiceMenuFeatureSettings CreateDefault()
    {
        // The default turns both flags on.
        return new ServiceMenuFeatureSettings(true, true);
    }

    public static ServiceMenuFeatureSettings Create(bool available, bool enabled)
    {
        return new ServiceMenuFeatureSettings(available, enabled);
    }

    /// <summary>
    /// Each flag comes from one side only: Available from the limit, Enabled from the options.
    /// </summary>
    public static ServiceMenuFeatureSettings Create(ServiceMenuFeatureLimit featureLimit, ServiceMenuFeatureOptions featureOptions)
    {
        return new ServiceMenuFeatureSettings(featureLimit.Available, featureOptions.Enabled);
    }

    public ServiceMenuFeatureOptions CreateOptions()
    {
        return new ServiceMenuFeatureOptions(Enabled);
    }

    public ServiceMenuFeatureLimit CreateLimit()
    {
        return new ServiceMenuFeatureLimit
            {
                Available = Available,
            };
    }
}
