/*
 * Self-referencing generic interfaces with static abstract factories. Options expose Enabled and a
 * default instance. Settings pair a billing limit type with an options type: they can be created
 * from both, or as a default, and split back into each.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public interface IFeatureOptions<out TSelf>
        where TSelf : IFeatureOptions<TSelf>
    {
        bool Enabled { get; }

        static abstract TSelf CreateDefault();
    }

    public interface IFeatureSettings<out TSelf, TLimit, TOptions>
        where TSelf : IFeatureSettings<TSelf, TLimit, TOptions>
        where TLimit : IFeatureLimit<TLimit>
        where TOptions : IFeatureOptions<TOptions>
    {
        static abstract TSelf CreateDefault();

        static abstract TSelf Create(TLimit limit, TOptions options);

        TLimit CreateLimit();
        TOptions CreateOptions();
    }
}
