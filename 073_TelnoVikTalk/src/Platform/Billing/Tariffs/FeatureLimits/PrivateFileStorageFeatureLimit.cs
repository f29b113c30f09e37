/*
 * Availability-only limit for private file storage, disabled by default. Summarize on it uses the
 * generic overload, which ORs Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class PrivateFileStorageFeatureLimit : FeatureLimit, IFeatureLimit<PrivateFileStorageFeatureLimit>
{
    public PrivateFileStorageFeatureLimit()
    {
    }

    public PrivateFileStorageFeatureLimit(bool available)
        : base(available)
    {
    }

    public static PrivateFileStorageFeatureLimit CreateDefault()
    {
        return new PrivateFileStorageFeatureLimit(false);
    }
}
