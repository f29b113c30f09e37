/*
 * Holds the user's choices for the custom AI feature: the base Enabled flag plus
 * AiScenariosEnabled, both off in CreateDefault.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class CustomAiFeatureOptions : FeatureOptions,
                                          IFeatureOptions<CustomAiFeatureOptions>
    {
        public CustomAiFeatureOptions(bool enabled, bool aiScenariosEnabled = false)
            : base(enabled)
        {
            AiScenariosEnabled = aiScenariosEnabled;
        }

        public bool AiScenariosEnabled { get; set; }

        public static CustomAiFeatureOptions CreateDefault()
        {
            return new CustomAiFeatureOptions(false, false);
        }
    }
}
