/*
 * Holds the SIP telephony settings of a domain: server, domain, credentials, registrar, proxy and
 * transport options. Modify applies a full edit in one call. Configured reports whether the two
 * fields needed to reach a server are present. There is no SystemModify override here, so only
 * what the base class handles is copied.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Compare;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class SipFeatureSettings : FeatureSettings
    {
        internal SipFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public string ServerAddress { get; private set; }
        public string Domain { get; private set; }
        public string Username { get; private set; }

        [NonComparableProperty]
        public string Password { get; private set; }

        public bool EnableIncomingCalls { get; set; }

        public string AuthName { get; set; }

        public string Registrar { get; private set; }

        public string SipOutboundProxy { get; private set; }

        /// <summary>
        /// Only ServerAddress and Domain count, and both must be non-empty. Username, password and
        /// registrar can be missing while this is still true.
        /// </summary>
        public bool Configured => !string.IsNullOrEmpty(ServerAddress) && !string.IsNullOrEmpty(Domain);
        public bool DisableTcp { get; private set; }
        public bool DisableSRTP { get; private set; }
        /// <summary>
        /// No code in this type assigns this, so it stays null unless it is set from outside.
        /// </summary>
        public int? OutgoingPort { get; private set; }
        public MobileNumberFormat? MobileNumberFormat { get; private set; }

        public bool DisableFrontNormalization { get; private set; }

        public static SipFeatureSettings Create(bool available, bool enabled)
        {
            return new SipFeatureSettings(available, enabled);
        }

        /// <summary>
        /// Every field except MobileNumberFormat is overwritten, including the optional ones.
        /// Leaving out sipProxy or authName clears them to null, and leaving out disableTcp or
        /// disableSRTP resets them to false. MobileNumberFormat changes only when a non-null value
        /// is passed, so Modify cannot clear it. For example, if a proxy was set earlier and Modify
        /// is called without sipProxy, SipOutboundProxy becomes null.
        /// </summary>
        public void Modify(bool enabled,
                           string serverAddress,
                           string domain,
                           string username,
                           string password,
                           string registrar,
                           bool enableIncomingCalls,
                           string? sipProxy = null,
                           string? authName = null,
                           bool disableTcp = false,
                           bool disableSRTP = false,
                           MobileNumberFormat? mobileNumberFormat = null,
                           bool disableFrontNormalization = false)
        {
            Enabled = enabled;
            ServerAddress = serverAddress;
            Domain = domain;
            Username = username;
            Registrar = registrar;
            EnableIncomingCalls = enableIncomingCalls;
            Password = password;
            SipOutboundProxy = sipProxy;
            AuthName = authName;
            DisableSRTP = disableSRTP;
            DisableTcp = disableTcp;
            if (mobileNumberFormat != null)
                MobileNumberFormat = mobileNumberFormat;
            DisableFrontNormalization = disableFrontNormalization;
        }

        /// <summary>
        /// Starts neither available nor enabled, with every string left null.
        /// </summary>
        public static SipFeatureSettings CreateDefault()
        {
            return new SipFeatureSettings(available: false, enabled: false);
        }

        public void SetEnableIncomingCalls(bool enableIncomingCalls)
        {
            EnableIncomingCalls = enableIncomingCalls;
        }
    }
}
