/*
 * Availability-only limit for neural-network virtual backgrounds, disabled by default. It has no
 * dedicated overload, so Summarize on it uses the generic version, which merges only Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class NeuralNetworkVirtualBackgroundsFeatureLimit : FeatureLimit, IFeatureLimit<NeuralNetworkVirtualBackgroundsFeatureLimit>
{
    public NeuralNetworkVirtualBackgroundsFeatureLimit()
    {
    }

    public NeuralNetworkVirtualBackgroundsFeatureLimit(bool available)
        : base(available)
    {
    }

    public static NeuralNetworkVirtualBackgroundsFeatureLimit CreateDefault()
    {
        return new NeuralNetworkVirtualBackgroundsFeatureLimit(false);
    }
}
