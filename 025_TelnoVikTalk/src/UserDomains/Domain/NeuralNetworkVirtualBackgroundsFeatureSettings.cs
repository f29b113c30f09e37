/*
 * Neural network virtual background flags with no extra settings. CreateDefault starts unavailable
 * but enabled, the same pair as FeatureSettings.NotAvailable, so SetAvailable(true) alone makes
 * the feature active. Create passes both flags through unchanged.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class NeuralNetworkVirtualBackgroundsFeatureSettings : FeatureSettings
    {
        internal NeuralNetworkVirtualBackgroundsFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static NeuralNetworkVirtualBackgroundsFeatureSettings CreateDefault()
        {
            return new NeuralNetworkVirtualBackgroundsFeatureSettings(false, true);
        }

        public static NeuralNetworkVirtualBackgroundsFeatureSettings Create(bool available, bool enabled)
        {
            return new NeuralNetworkVirtualBackgroundsFeatureSettings(available, enabled);
        }
    }
}
