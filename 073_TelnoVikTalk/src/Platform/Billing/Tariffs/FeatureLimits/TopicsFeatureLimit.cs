/*
 * Feature limit for topics with one extra flag for suggestions. Both flags are false in
 * CreateDefault and after serializer construction.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public class TopicsFeatureLimit : FeatureLimit, IFeatureLimit<TopicsFeatureLimit>
    {
        //For serializer
        public TopicsFeatureLimit()
        {
        }

        public TopicsFeatureLimit(bool available, bool suggestionAvailable) : base(available)
        {
            SuggestionAvailable = suggestionAvailable;
        }

        public bool SuggestionAvailable { get; set; }

        public static TopicsFeatureLimit CreateDefault()
        {
            return new TopicsFeatureLimit(available : false, suggestionAvailable : false);
        }
    }
}
