/*
 * Models per-domain calendar integration settings as a class hierarchy under an abstract base.
 * JSON discriminators on the base pick the subtype when a document is read back. The impersonate
 * layer holds a user name, password and URL. EWS settings add Basic or OAuth2 credentials. CalDAV
 * settings add server details. SetIntegrationSettings copies values from another instance of the
 * same kind onto this one. It casts its argument, so passing another subtype throws
 * InvalidCastException.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar
{
    /// <summary>
    /// Passes its credentials and URL to the impersonate layer. It does not override
    /// SetIntegrationSettings, so copying transfers only the user name, password and URL, not
    /// ServerType, UserPrefix, CalendarName or CalDavPath.
    /// </summary>
    public class CalDavIntegrationSettings(
        string userName,
        string userPassword,
        string url) : CalendarImpersonateIntegrationSettings(userName, userPassword, url)
    {
        public CalDavServerType ServerType { get; set; }

        public string UserPrefix { get; set; }

        public string CalendarName { get; set; }

        public string CalDavPath { get; set; }

        /// <summary>
        /// Also used as this subtype's JSON discriminator on the base class.
        /// </summary>
        public const string MongoTypeName = "calDAV_integration_settings";
    }

    public class CalendarImpersonateIntegrationSettings : CalendarIntegrationSettings
    {
        [JsonConstructor]
        protected CalendarImpersonateIntegrationSettings(
            string userName,
            string userPassword,
            string url)
        {
            UserName = userName;
            UserPassword = userPassword;
            Url = url;
        }

        /// <summary>
        /// Used by the EWS OAuth2 path, so UserName and UserPassword stay null.
        /// </summary>
        protected CalendarImpersonateIntegrationSettings(string url)
        {
            Url = url;
        }

        public string UserName { get; private set; }

        [NonComparableProperty]
        public string UserPassword { get; private set; }

        public string Url { get; private set; }

        /// <summary>
        /// The cast also accepts subclasses, so EWS and CalDAV settings can be passed here. A null
        /// argument passes the cast and then throws NullReferenceException.
        /// </summary>
        public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
            var impersonateIntegrationSettings = (CalendarImpersonateIntegrationSettings)integrationSettings;
            UserName = impersonateIntegrationSettings.UserName;
            UserPassword = impersonateIntegrationSettings.UserPassword;
            Url = impersonateIntegrationSettings.Url;
        }
    }

    /// <summary>
    /// System.Text.Json writes one of these strings as the type discriminator and uses it to choose
    /// the concrete class when reading into the base type. Renaming a string changes how stored
    /// JSON resolves.
    /// </summary>
    [JsonDerivedType(typeof(TalkCalendarIntegrationSettings), TalkCalendarIntegrationSettings.MongoTypeName)]
    [JsonDerivedType(typeof(ExternalCalendarIntegrationSettings), "external_integration_settings")]
    [JsonDerivedType(typeof(CalDavIntegrationSettings), CalDavIntegrationSettings.MongoTypeName)]
    [JsonDerivedType(typeof(EwsCalendarIntegrationSettings), EwsCalendarIntegrationSettings.MongoTypeName)]
    public abstract class CalendarIntegrationSettings
    {
        public abstract void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings);

        protected CalendarIntegrationSettings()
        {
        }
    }

    public class EwsCalendarIntegrationSettings : CalendarImpersonateIntegrationSettings
    {
        [JsonConstructor]
        internal EwsCalendarIntegrationSettings(
            string userName,
            string userPassword,
            string url,
            bool enableSyncPhoto,
            EwsVersion? version)
            : base(userName, userPassword, url)
        {
            AuthenticateType = EwsAuthenticateType.Basic;
            EnableSyncPhoto = enableSyncPhoto;
            Version = version;
        }

        /// <summary>
        /// OAuth2 constructor. It keeps only the URL on the base and fills the tenant, client id
        /// and secret instead of a user name and password.
        /// </summary>
        internal EwsCalendarIntegrationSettings(string tenantId,
                                                string clientId,
                                                string clientSecret,
                                                string url,
                                                bool enableSyncPhoto)
            : base(url)
        {
            AuthenticateType = EwsAuthenticateType.OAuth2;
            TenantId = tenantId;
            ClientId = clientId;
            ClientSecret = clientSecret;
            EnableSyncPhoto = enableSyncPhoto;
        }

        public EwsAuthenticateType AuthenticateType { get; private set; }

        public EwsVersion? Version { get; private set; }

        public bool EnableSyncPhoto { get; private set; }

        public string TenantId { get; set; }

        public string ClientId { get; set; }

        [NonComparableProperty]
        public string ClientSecret { get; set; }

        /// <summary>
        /// The three retry settings are nullable, so "not set" stays distinct from false or zero.
        /// </summary>
        public bool? ShouldRetryUnauthorized { get; set; }

        public int? CustomRetryInterval { get; set; }

        public bool? EnableRetryLogging { get; set; }

        public const string MongoTypeName = "ews_integration_settings";

        /// <summary>
        /// Copies EWS fields first, then the base credentials and URL. ShouldRetryUnauthorized,
        /// CustomRetryInterval and EnableRetryLogging are not copied.
        /// </summary>
        public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
            var ewsSettings = (EwsCalendarIntegrationSettings)integrationSettings;
            EnableSyncPhoto = ewsSettings.EnableSyncPhoto;
            Version = ewsSettings.Version;
            AuthenticateType = ewsSettings.AuthenticateType;
            TenantId = ewsSettings.TenantId;
            ClientId = ewsSettings.ClientId;
            ClientSecret = ewsSettings.ClientSecret;
            base.SetIntegrationSettings(integrationSettings);
        }

        /// <summary>
        /// Passes clientId and clientSecret into the user name and password positions of the Basic
        /// constructor, so the result has AuthenticateType Basic. A null version becomes
        /// Exchange2013_SP1.
        /// </summary>
        public static EwsCalendarIntegrationSettings Create(string clientId,
                                                            string clientSecret,
                                                            string url,
                                                            bool enableSyncPhoto = false,
                                                            EwsVersion? version = null)
        {
            return new EwsCalendarIntegrationSettings(clientId, clientSecret, url, enableSyncPhoto, version ?? EwsVersion.Exchange2013_SP1);
        }

        /// <summary>
        /// Always points at the fixed endpoint in _ewsOffice365Url.
        /// </summary>
        public static EwsCalendarIntegrationSettings CreateOAuth2(string tenantId,
                                                                  string clientId,
                                                                  string clientSecret,
                                                                  bool enableSyncPhoto)
        {
            return new EwsCalendarIntegrationSettings(tenantId, clientId, clientSecret, _ewsOffice365Url, enableSyncPhoto);
        }

        private static readonly string _ewsOffice365Url = "https://outlook.office365.com/EWS/Exchange.asmx";
    }

    public enum CalDavServerType
    {
        Auto = 0,
        CommuniGate = 1,
        Zimbra = 2,
        Universal = 3
    }

    public enum EwsAuthenticateType
    {
        Basic = 0,
        OAuth2 = 1
    }

    /// <summary>
    /// Values are not in release order. Exchange2013_SP1 is 0, the enum default, which matches the
    /// fallback in Create. EwsCalendarIntegrationSettingsMap stores these by name in MongoDB.
    /// </summary>
    public enum EwsVersion
    {
        Exchange2013_SP1 = 0,
        Exchange2010 = 1,
        Exchange2010_SP1 = 2,
        Exchange2010_SP2 = 3,
        Exchange2013 = 4,
        Exchange2015 = 5,
        Exchange2007_SP1 = 6,
        V2015_10_05 = 7,
        Exchange2016 = 8,
    }

    /// <summary>
    /// Carries no credentials. The JSON constructor is internal, so outside code builds it through
    /// Create.
    /// </summary>
    public class TalkCalendarIntegrationSettings : CalendarIntegrationSettings
    {
        [JsonConstructor]
        internal TalkCalendarIntegrationSettings()
        {
        }

        public int MaxEmailSendingLimit { get; set; }

        public const string MongoTypeName = "talk_integration_settings";

        public static TalkCalendarIntegrationSettings Create()
        {
            return new TalkCalendarIntegrationSettings();
        }

        public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
            // The discard cast only checks the argument's type. Nothing is copied, not even
            // MaxEmailSendingLimit.
            _ = (TalkCalendarIntegrationSettings)integrationSettings;
        }
    }
}
