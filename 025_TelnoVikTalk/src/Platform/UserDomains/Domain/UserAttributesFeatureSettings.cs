/*
 * Describes display rules for user attributes: how names are shown, whether emails and speaker
 * info appear, and whether masking is on. The settings keep the stored choices in private fields
 * that Bson maps by name. They expose those choices through properties that fall back to neutral
 * values whenever the feature is not active. CreateOptions reads the raw fields, so stored choices
 * survive a round trip even while the feature is inactive.
 */
using System.Text.Json.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class UserAttributesFeatureOptions : FeatureOptions, IFeatureOptions<UserAttributesFeatureOptions>
    {
        public UserAttributesFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public UserAttributesFeatureOptions(bool enabled, NameDisplayType nameDisplayTypeSettings, bool showEmails, bool showSpeakerInfo, bool maskingEnabled)
            : base(enabled)
        {
            NameDisplayTypeSettings = nameDisplayTypeSettings;
            ShowEmails = showEmails;
            ShowSpeakerInfo = showSpeakerInfo;
            MaskingEnabled = maskingEnabled;
        }

        public NameDisplayType NameDisplayTypeSettings { get; set; }

        public bool ShowSpeakerInfo { get; set; }

        public bool ShowEmails { get; set; }

        public bool MaskingEnabled { get; set; }

        /// <summary>
        /// Uses the enabled-only constructor, so the name display type stays at the enum's default
        /// value and the three flags are false.
        /// </summary>
        public static UserAttributesFeatureOptions CreateDefault()
        {
            return new UserAttributesFeatureOptions(false);
        }
    }

    [FeatureIdentity(FeatureType.UserAttributes, ProductType.Vcs)]
    public class UserAttributesFeatureSettings : FeatureSettings, IFeatureSettings<UserAttributesFeatureSettings, UserAttributesFeatureLimit, UserAttributesFeatureOptions>
    {
        /// <summary>
        /// The raw choices are persisted through these private fields under explicit element names;
        /// the public properties below only read them.
        /// </summary>
        [BsonElement("nameDisplayTypeSettings")]
        private NameDisplayType _nameDisplayTypeSettings;

        [BsonElement("showSpeakerInfo")]
        private bool _showSpeakerInfo;

        [BsonElement("showEmails")]
        private bool _showEmails;

        [BsonElement("maskingEnabled")]
        private bool _maskingEnabled;

        [JsonConstructor]
        internal UserAttributesFeatureSettings(bool available, bool enabled, bool showEmails, bool showSpeakerInfo, bool maskingEnabled, NameDisplayType nameDisplayType)
            : base(available, enabled)
        {
            _showEmails = showEmails;
            _nameDisplayTypeSettings = nameDisplayType;
            _showSpeakerInfo = showSpeakerInfo;
            _maskingEnabled = maskingEnabled;
        }

        /// <summary>
        /// When the feature is inactive this reports FirstnameSurname whatever was stored, and the
        /// three flags below report false; the stored values show again once the feature is active.
        /// </summary>
        public NameDisplayType NameDisplayType => IsActive ? _nameDisplayTypeSettings : NameDisplayType.FirstnameSurname;

        public bool ShowEmails => IsActive && _showEmails;

        public bool ShowSpeakerInfo => IsActive && _showSpeakerInfo;

        public bool MaskingEnabled => IsActive && _maskingEnabled;

        public static UserAttributesFeatureSettings Create(bool available, bool enabled, bool showEmails, bool showSpeakerInfo, bool maskingEnabled, NameDisplayType nameDisplayType)
        {
            return new UserAttributesFeatureSettings(available, enabled, showEmails, showSpeakerInfo, maskingEnabled, nameDisplayType);
        }

        public static UserAttributesFeatureSettings CreateDefault()
        {
            // Available and enabled, with all three flags off and names shown as FirstnameSurname.
            return new UserAttributesFeatureSettings(
                true,
                true,
                false,
                false,
                false,
                NameDisplayType.FirstnameSurname);
        }

        public override void SystemModify(FeatureSettings settings)
        {
            // The cast means another settings type throws InvalidCastException. The flags are read
            // through the source's gated properties, while the name display type comes from its
            // raw field; e.g. an inactive source with showEmails stored as true passes false here.
            var userAttributesSettings = (UserAttributesFeatureSettings)settings;
            _showEmails = userAttributesSettings.ShowEmails;
            _nameDisplayTypeSettings = userAttributesSettings._nameDisplayTypeSettings;
            _showSpeakerInfo = userAttributesSettings.ShowSpeakerInfo;
            _maskingEnabled = userAttributesSettings.MaskingEnabled;
            base.SystemModify(settings);
        }

        /// <summary>
        /// Rewrites the stored choices only; Available and Enabled are left unchanged.
        /// </summary>
        public void Modify(NameDisplayType nameDisplayType, bool showEmails, bool showSpeakerInfo, bool maskingEnabled)
        {
            _nameDisplayTypeSettings = nameDisplayType;
            _showEmails = showEmails;
            _showSpeakerInfo = showSpeakerInfo;
            _maskingEnabled = maskingEnabled;
        }

        /// <summary>
        /// Changes just the masking choice; it takes effect through MaskingEnabled only while the
        /// feature is active.
        /// </summary>
        public void SetMasking(bool enabled)
        {
            _maskingEnabled = enabled;
        }

        public static UserAttributesFeatureSettings Create(UserAttributesFeatureLimit limit, UserAttributesFeatureOptions options)
        {
            return Create(
                limit.Available,
                options.Enabled,
                options.ShowEmails,
                options.ShowSpeakerInfo,
                options.MaskingEnabled,
                options.NameDisplayTypeSettings
            );
        }

        public UserAttributesFeatureOptions CreateOptions()
        {
            return new UserAttributesFeatureOptions(
                Enabled,
                _nameDisplayTypeSettings,
                _showEmails,
                _showSpeakerInfo,
                _maskingEnabled);
        }

        /// <summary>
        /// Only availability is part of the limit; all display choices travel in the options.
        /// </summary>
        public UserAttributesFeatureLimit CreateLimit()
        {
            return new UserAttributesFeatureLimit(Available);
        }
    }
}
