/*
 * Options for neural network virtual backgrounds hold only the Enabled flag from FeatureOptions,
 * and CreateDefault sets it to true.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class NeuralNetworkVirtualBackgroundsFeatureOptions(bool enabled) : FeatureOptions(enabled), IFeatureOptions<NeuralNetworkVirtualBackgroundsFeatureOptions>
{
    public static NeuralNetworkVirtualBackgroundsFeatureOptions CreateDefault()
    {
        return new NeuralNetworkVirtualBackgroundsFeatureOptions(enabled: true);
    }
}
