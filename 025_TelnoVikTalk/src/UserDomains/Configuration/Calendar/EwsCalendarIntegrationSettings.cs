/*
 * Settings for an Exchange Web Services calendar. There are two ways to build one. Create gives
 * Basic authentication with a user name, password, URL and version. CreateOAuth2 gives OAuth2 with
 * a tenant, client and client secret against a fixed Office 365 URL. The chosen constructor sets
 * AuthenticateType, and SetIntegrationSettings copies it along with the rest.
 */
using System;

using TelnoVik.Talk.Common.Compare;

namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    public class EwsCalendarIntegrationSettings : CalendarImpersonateIntegrationSettings
    {
        internal EwsCalendarIntegrationSettings(
            string userName,
            string userPassword,
            string url,
            bool enableSyncPhoto,
            EwsVersion version)
            : base(userName, userPassword, url)
        {
            AuthenticateType = EwsAuthenticateType.Basic;
            EnableSyncPhoto = enableSyncPhoto;
            Version = version;
        }

        /// <summary>
        /// The OAuth2 path leaves the user name, password and Version null, since it goes through
        /// the URL-only base constructor.
        /// </summary>
        internal EwsCalendarIntegrationSettings(
            string tenantId,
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

        /// <summary>
        /// Excluded from comparison in the same way as the inherited UserPassword.
        /// </summary>
        [NonComparableProperty]
        public string ClientSecret { get; set; }

        /// <summary>
        /// No constructor or factory sets these three retry values, so they start as null.
        /// </summary>
        public bool? ShouldRetryUnauthorized { get; set; }
        public int? CustomRetryInterval { get; set; }
        public bool? EnableRetryLogging { get; set; }

        /// <summary>
        /// Copies the photo flag, version, auth type, tenant and client, then lets the base class
        /// copy the user name, password and URL. The retry values are not copied here.
        /// </summary>
        public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
            var ewsIntegrationSettings = (EwsCalendarIntegrationSettings)integrationSettings;
            EnableSyncPhoto = ewsIntegrationSettings.EnableSyncPhoto;
            Version = ewsIntegrationSettings.Version;
            AuthenticateType = ewsIntegrationSettings.AuthenticateType;
            TenantId = ewsIntegrationSettings.TenantId;
            ClientId = ewsIntegrationSettings.ClientId;
            ClientSecret = ewsIntegrationSettings.ClientSecret;
            base.SetIntegrationSettings(integrationSettings);
        }

        /// <param name="url">Без trailing slash (пример: http://mail.example.com/EWS/Exchange.asmx)</param>
        public static EwsCalendarIntegrationSettings Create(
            string clientId,
            string clientSecret,
            string url,
            bool enableSyncPhoto = false,
            EwsVersion? version = null)
        {
            // The first two arguments become the user name and password of the Basic constructor.
            // A null version becomes default(EwsVersion), which is Exchange2013_SP1 (value 0).
            return new EwsCalendarIntegrationSettings(clientId, clientSecret, url, enableSyncPhoto, version ?? default);
        }

        public static EwsCalendarIntegrationSettings CreateOAuth2(string tenantId, string clientId, string clientSecret, bool enableSyncPhoto)
        {
            // The URL is fixed, so an OAuth2 settings object never takes a caller-supplied
            // endpoint.
            return new EwsCalendarIntegrationSettings(tenantId, clientId, clientSecret, _ewsOffice365Url, enableSyncPhoto);
        }

        private static readonly string _ewsOffice365Url = "https://outlook.office365.com/EWS/Exchange.asmx";

        public const string MongoTypeName = "ews_integration_settings";
    }
}
