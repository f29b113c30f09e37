/*
 * Generic code can read Available and call TSelf.CreateDefault() without an instance, because
 * CreateDefault is static abstract.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public interface IFeatureLimit<TSelf>
        where TSelf : IFeatureLimit<TSelf>
    {
        bool Available { get; }

        static abstract TSelf CreateDefault();
    }
}
