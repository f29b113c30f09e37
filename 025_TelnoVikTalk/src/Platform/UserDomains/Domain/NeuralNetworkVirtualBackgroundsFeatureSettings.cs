/*
 * Holds the availability and enabled flags of the neural-network virtual backgrounds feature for
 * ProductType.Vcs, and converts them to and from a limit and an options object. Create(limit,
 * options) takes Available from the limit and Enabled from the options. CreateLimit and
 * CreateOptions hand each flag back out the same way.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.NeuralNetworkVirtualBackgrounds, ProductType.Vcs)]
    public class NeuralNetworkVirtualBackgroundsFeatureSettings : FeatureSettings, IFeatureSettings<NeuralNetworkVirtualBackgroundsFeatureSettings, NeuralNetworkVirtualBackgroundsFeatureLimit, NeuralNetworkVirtualBackgroundsFeatureOptions>
    {
        /// <summary>
        /// Marked for System.Text.Json deserialization. Because it is internal, other assemblies
        /// build instances through the static factories.
        /// </summary>
        [JsonConstructor]
        internal NeuralNetworkVirtualBackgroundsFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static NeuralNetworkVirtualBackgroundsFeatureSettings CreateDefault()
        {
            // The default is not available but enabled, unlike the notes default, which sets both
            // flags true.
            return new NeuralNetworkVirtualBackgroundsFeatureSettings(false, true);
        }

        public static NeuralNetworkVirtualBackgroundsFeatureSettings Create(bool available, bool enabled)
        {
            return new NeuralNetworkVirtualBackgroundsFeatureSettings(available, enabled);
        }

        public static NeuralNetworkVirtualBackgroundsFeatureSettings Create(NeuralNetworkVirtualBackgroundsFeatureLimit limit, NeuralNetworkVirtualBackgroundsFeatureOptions options)
        {
            return new NeuralNetworkVirtualBackgroundsFeatureSettings(limit.Available, options.Enabled);
        }

        public NeuralNetworkVirtualBackgroundsFeatureOptions CreateOptions()
        {
            return new NeuralNetworkVirtualBackgroundsFeatureOptions(Enabled);
        }

        public NeuralNetworkVirtualBackgroundsFeatureLimit CreateLimit()
        {
            return new NeuralNetworkVirtualBackgroundsFeatureLimit(Available);
        }
    }
}
