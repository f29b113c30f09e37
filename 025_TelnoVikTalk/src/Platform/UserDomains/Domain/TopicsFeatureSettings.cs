/*
 * Defines the topics feature with one optional sub-feature, suggestions. Create(limit, options)
 * builds the parent and the suggestion sub-feature from the limit's availability and the options'
 * enabled flags, and CreateLimit and CreateOptions split them back. The two bool-based factories
 * leave the suggestion at its NotAvailable initial value.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class TopicsFeatureOptions : FeatureOptions, IFeatureOptions<TopicsFeatureOptions>
    {
        public TopicsFeatureOptions(bool enabled, bool suggestionEnabled)
            : base(enabled)
        {
            SuggestionEnabled = suggestionEnabled;
        }

        public bool SuggestionEnabled { get; set; }

        public static TopicsFeatureOptions CreateDefault()
        {
            return new TopicsFeatureOptions(true, true);
        }
    }

    [FeatureIdentity(FeatureType.Topics, ProductType.Vcs)]
    public class TopicsFeatureSettings : FeatureSettings, IFeatureSettings<TopicsFeatureSettings, TopicsFeatureLimit, TopicsFeatureOptions>
    {
        [JsonConstructor]
        internal TopicsFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        /// <summary>
        /// Nullable, so reads go through ?. with == true, which turns a null sub-feature into
        /// false.
        /// </summary>
        [FeatureIdentity(FeatureType.TopicSuggestions, ProductType.Vcs)]
        public FeatureSettings? Suggestion { get; set; } = NotAvailable;

        public static TopicsFeatureSettings CreateDefault()
        {
            // Not available but enabled, while TopicsFeatureOptions.CreateDefault enables both
            // topics and suggestions.
            return new TopicsFeatureSettings(false, true);
        }

        public static TopicsFeatureSettings Create(bool available, bool enabled)
        {
            return new TopicsFeatureSettings(available, enabled);
        }

        public static TopicsFeatureSettings Create(TopicsFeatureLimit limit, TopicsFeatureOptions options)
        {
            return new TopicsFeatureSettings(limit.Available, options.Enabled)
                   {Suggestion = new FeatureSettings(limit.SuggestionAvailable, options.SuggestionEnabled)};
        }

        public TopicsFeatureOptions CreateOptions()
        {
            // With Suggestion null, SuggestionEnabled comes out false; otherwise it mirrors
            // Suggestion.Enabled.
            return new TopicsFeatureOptions(Enabled, Suggestion?.Enabled == true);
        }

        public TopicsFeatureLimit CreateLimit()
        {
            return new TopicsFeatureLimit(Available, Suggestion?.Available == true);
        }
    }
}
