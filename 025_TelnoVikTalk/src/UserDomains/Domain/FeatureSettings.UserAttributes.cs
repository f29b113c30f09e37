/*
 * Holds settings for how user attributes are shown: the name display type, and whether emails and
 * speaker info are visible. The three values live in private fields that are mapped to named BSON
 * elements, so they persist without public setters. The public getters report them only while
 * IsActive holds. Otherwise they fall back to FirstnameSurname and false.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class UserAttributesFeatureSettings : FeatureSettings
    {
        [BsonElement("nameDisplayTypeSettings")]
        private NameDisplayType _nameDisplayTypeSettings;

        [BsonElement("showSpeakerInfo")]
        private bool _showSpeakerInfo;

        [BsonElement("showEmails")]
        private bool _showEmails;

        internal UserAttributesFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public NameDisplayType NameDisplayType => IsActive ? _nameDisplayTypeSettings : NameDisplayType.FirstnameSurname;

        public bool ShowEmails => IsActive && _showEmails;

        public bool ShowSpeakerInfo => IsActive && _showSpeakerInfo;

        /// <summary>
        /// The object initializer writes the private fields after the base constructor has set the
        /// two flags.
        /// </summary>
        public static UserAttributesFeatureSettings Create(bool available, bool enabled, bool showEmails, bool showSpeakerInfo, NameDisplayType nameDisplayType)
            => new UserAttributesFeatureSettings(available, enabled)
            {
                _showEmails = showEmails,
                _nameDisplayTypeSettings = nameDisplayType,
                _showSpeakerInfo = showSpeakerInfo,
            };

        /// <summary>
        /// Not active, so the getters report FirstnameSurname and false for both flags.
        /// </summary>
        public static UserAttributesFeatureSettings CreateDefault() => new UserAttributesFeatureSettings(available: false, enabled: false);

        public override void SystemModify(FeatureSettings settings)
        {
            var userAttributeSettings = (UserAttributesFeatureSettings)settings;
            // The two flags are read through the source's IsActive-gated getters, but the display
            // type is read from the raw field. For example, an inactive source with _showEmails
            // true copies false, yet its stored display type is copied unchanged.
            _showEmails = userAttributeSettings.ShowEmails;
            _nameDisplayTypeSettings = userAttributeSettings._nameDisplayTypeSettings;
            _showSpeakerInfo = userAttributeSettings.ShowSpeakerInfo;
            base.SystemModify(settings);
        }
    }
}
