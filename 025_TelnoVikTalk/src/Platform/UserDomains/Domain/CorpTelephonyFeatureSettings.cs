/*
 * Carries corporate telephony choices. Options hold Enabled, EnableSetNumberFrom and optional
 * conference tuning values, settings add Available from the tariff limit, and Create,
 * CreateOptions and CreateLimit move the fields between those shapes. The limit side holds only
 * Available.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    /// <summary>
    /// Every value is nullable, so each tuning value can be left unset on its own.
    /// </summary>
    public class CorpTelephonyConferenceOptions
    {
        public int? JitterBufferSizeMs { get; set; }
        public decimal? AudioTranscoderGainFactor { get; set; }
        public bool? DisableTranscodingForSameCodecs { get; set; }
        public bool? ReceiveAudioSkipPacketsIfNoVoice { get; set; }
    }

    public class CorpTelephonyFeatureOptions : FeatureOptions,
                                               IFeatureOptions<CorpTelephonyFeatureOptions>
    {
        /// <summary>
        /// Leaves EnableSetNumberFrom false and ConferenceOptions null; CreateDefault uses this
        /// constructor.
        /// </summary>
        public CorpTelephonyFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public CorpTelephonyFeatureOptions(bool enabled, bool enableSetNumberFrom, CorpTelephonyConferenceOptions? conferenceOptions)
            : base(enabled)
        {
            EnableSetNumberFrom = enableSetNumberFrom;
            ConferenceOptions = conferenceOptions;
        }

        public bool EnableSetNumberFrom { get; set; }
        public CorpTelephonyConferenceOptions? ConferenceOptions { get; set; }

        public static CorpTelephonyFeatureOptions CreateDefault()
        {
            return new CorpTelephonyFeatureOptions(false);
        }
    }

    [FeatureIdentity(FeatureType.CorpTelephony, ProductType.Vcs)]
    public class CorpTelephonyFeatureSettings : FeatureSettings,
                                                IFeatureSettings<CorpTelephonyFeatureSettings, CorpTelephonyFeatureLimit, CorpTelephonyFeatureOptions>
    {
        /// <summary>
        /// Takes only the two base flags; EnableSetNumberFrom and ConferenceOptions are filled by
        /// setters, by JSON or by the initializer in Create(limit, options).
        /// </summary>
        [JsonConstructor]
        internal CorpTelephonyFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public bool EnableSetNumberFrom { get; set; }
        public CorpTelephonyConferenceOptions? ConferenceOptions { get; set; }

        /// <summary>
        /// Leaves EnableSetNumberFrom false and ConferenceOptions null.
        /// </summary>
        public static CorpTelephonyFeatureSettings Create(bool available, bool enabled)
        {
            return new CorpTelephonyFeatureSettings(available, enabled);
        }

        public static CorpTelephonyFeatureSettings CreateDefault()
        {
            return new CorpTelephonyFeatureSettings(false, false);
        }

        public static CorpTelephonyFeatureSettings Create(CorpTelephonyFeatureLimit limit, CorpTelephonyFeatureOptions options)
        {
            // ConferenceOptions is assigned by reference, so the settings and the options share
            // one CorpTelephonyConferenceOptions object; CreateOptions shares it the same way.
            return new CorpTelephonyFeatureSettings(limit.Available, options.Enabled)
            {
                ConferenceOptions = options.ConferenceOptions,
                EnableSetNumberFrom = options.EnableSetNumberFrom
            };
        }

        public CorpTelephonyFeatureOptions CreateOptions()
        {
            return new CorpTelephonyFeatureOptions(Enabled, EnableSetNumberFrom, ConferenceOptions);
        }

        public CorpTelephonyFeatureLimit CreateLimit()
        {
            return new CorpTelephonyFeatureLimit(Available);
        }
    }
}
