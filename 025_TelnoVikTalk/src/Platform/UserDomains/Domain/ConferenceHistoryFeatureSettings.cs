/*
 * Carries conference-history choices between a tariff limit, user options and the stored settings.
 * Options hold Enabled plus two sharing and visibility flags, settings add Available, Create
 * merges limit and options, and CreateOptions and CreateLimit split them back. Both flags pass
 * through unchanged in each direction, so a round trip keeps them.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class ConferenceHistoryFeatureOptions : FeatureOptions,
                                                   IFeatureOptions<ConferenceHistoryFeatureOptions>
    {
        /// <summary>
        /// showConferencesOnlyToAttendees defaults to false, so two-argument callers such as
        /// CreateDefault get false for it.
        /// </summary>
        public ConferenceHistoryFeatureOptions(bool enabled, bool canShareOnlyWithParticipants, bool showConferencesOnlyToAttendees = false)
            : base(enabled)
        {
            CanShareOnlyWithParticipants = canShareOnlyWithParticipants;
            ShowConferencesOnlyToAttendees = showConferencesOnlyToAttendees;
        }

        public bool CanShareOnlyWithParticipants { get; set; }
        public bool ShowConferencesOnlyToAttendees { get; set; }

        public static ConferenceHistoryFeatureOptions CreateDefault()
        {
            return new ConferenceHistoryFeatureOptions(false, false);
        }
    }

    [FeatureIdentity(FeatureType.ConferenceHistory, ProductType.Vcs)]
    public class ConferenceHistoryFeatureSettings : FeatureSettings,
                                                    IFeatureSettings<ConferenceHistoryFeatureSettings,
                                                        ConferenceHistoryFeatureLimit,
                                                        ConferenceHistoryFeatureOptions>
    {
        /// <summary>
        /// Marked for JSON so deserialization can call this private constructor; its four
        /// parameters are matched to the properties by name.
        /// </summary>
        [JsonConstructor]
        private ConferenceHistoryFeatureSettings(bool available, bool enabled, bool canShareOnlyWithParticipants, bool showConferencesOnlyToAttendees)
            : base(available, enabled)
        {
            CanShareOnlyWithParticipants = canShareOnlyWithParticipants;
            ShowConferencesOnlyToAttendees = showConferencesOnlyToAttendees;
        }

        public bool CanShareOnlyWithParticipants { get; set; }
        public bool ShowConferencesOnlyToAttendees { get; set; }

        public static ConferenceHistoryFeatureSettings CreateDefault()
        {
            // Default: not available, not enabled, both flags off.
            return new ConferenceHistoryFeatureSettings(false, false, false, false);
        }

        public static ConferenceHistoryFeatureSettings Create(ConferenceHistoryFeatureLimit limit, ConferenceHistoryFeatureOptions options)
        {
            return new ConferenceHistoryFeatureSettings(limit.Available, options.Enabled, options.CanShareOnlyWithParticipants, options.ShowConferencesOnlyToAttendees);
        }

        public ConferenceHistoryFeatureOptions CreateOptions()
        {
            return new ConferenceHistoryFeatureOptions(Enabled, CanShareOnlyWithParticipants, ShowConferencesOnlyToAttendees);
        }

        public ConferenceHistoryFeatureLimit CreateLimit()
        {
            // Only Available goes into the limit; Enabled and the two flags live on the options
            // side.
            return new ConferenceHistoryFeatureLimit(Available);
        }
    }
}
