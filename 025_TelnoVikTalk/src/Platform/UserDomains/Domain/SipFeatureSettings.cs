/*
 * Describes a SIP connection: server address, domain, credentials, registrar, outbound proxy,
 * transport and media switches, outgoing port and mobile number format. SipFeatureOptions carries
 * Enabled and those connection values, while the limit carries Available and EnableIncomingCalls.
 * Create(limit, options) merges the two into SipFeatureSettings, and CreateOptions with
 * CreateLimit splits them back. Modify rewrites most fields in one call, and
 * SetEnableIncomingCalls changes only the incoming-call flag.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class SipFeatureOptions : FeatureOptions, IFeatureOptions<SipFeatureOptions>
{
    public SipFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    /// <summary>
    /// Every value is stored as given, with no null or range checks. The single-argument
    /// constructor leaves all strings, OutgoingPort and MobileNumberFormat null.
    /// </summary>
    public SipFeatureOptions(bool enabled, string serverAddress, string domain, string username, string password, string authName, string registrar, string sipOutboundProxy, bool disableTcp, bool disableSrtp, int? outgoingPort, MobileNumberFormat? mobileNumberFormat, bool disableFrontNormalization, bool enableEarlyMedia)
        : base(enabled)
    {
        ServerAddress = serverAddress;
        Domain = domain;
        Username = username;
        Password = password;
        AuthName = authName;
        Registrar = registrar;
        SipOutboundProxy = sipOutboundProxy;
        DisableTcp = disableTcp;
        DisableSRTP = disableSrtp;
        OutgoingPort = outgoingPort;
        MobileNumberFormat = mobileNumberFormat;
        DisableFrontNormalization = disableFrontNormalization;
        EnableEarlyMedia = enableEarlyMedia;
    }

    public string ServerAddress { get; set; }
    public string Domain { get; set; }
    public string Username { get; set; }
    [NonComparableProperty]
    public string Password { get; set; }
    public string AuthName { get; set; }
    public string Registrar { get; set; }
    public string SipOutboundProxy { get; set; }
    public bool DisableTcp { get; set; }
    public bool DisableSRTP { get; set; }
    public int? OutgoingPort { get; set; }
    public MobileNumberFormat? MobileNumberFormat { get; set; }
    public bool DisableFrontNormalization { get; set; }
    public bool EnableEarlyMedia { get; set; }

    public static SipFeatureOptions CreateDefault()
    {
        // Default options are disabled and carry no connection values.
        return new SipFeatureOptions(false);
    }
}

[FeatureIdentity(FeatureType.Sip, ProductType.Vcs)]
public class SipFeatureSettings : FeatureSettings, IFeatureSettings<SipFeatureSettings, SipFeatureLimit, SipFeatureOptions>
{
    /// <summary>
    /// Only the two flags pass through the constructor. During deserialization the connection
    /// fields are set afterwards; MobileNumberFormat is included through its private setter because
    /// of JsonInclude.
    /// </summary>
    [JsonConstructor]
    internal SipFeatureSettings(
        bool available,
        bool enabled)
        : base(available, enabled)
    {
    }

    public string ServerAddress { get; set; }
    public string Domain { get; set; }
    public string Username { get; set; }

    [NonComparableProperty]
    public string Password { get; set; }

    public bool EnableIncomingCalls { get; set; }
    public bool EnableEarlyMedia { get; set; }
    public string Registrar { get; set; }

    /// <summary>
    /// True only when both ServerAddress and Domain are non-null and non-empty. For example, a
    /// server address with an empty Domain gives false, and a freshly created default object gives
    /// false.
    /// </summary>
    public bool Configured => !(string.IsNullOrEmpty(ServerAddress) || string.IsNullOrEmpty(Domain));

    /// <summary>
    /// Starts as an empty string rather than null, and Modify turns a null argument back into an
    /// empty string. Create(limit, options), however, copies whatever the options hold.
    /// </summary>
    public string AuthName { get; set; } = string.Empty;

    public bool DisableTcp { get; set; }

    public string SipOutboundProxy { get; set; } = string.Empty;

    public bool DisableSRTP { get; set; }

    public int? OutgoingPort { get; set; }

    /// <summary>
    /// The private setter limits changes to Modify, Create and the deserializer.
    /// </summary>
    [JsonInclude]
    public MobileNumberFormat? MobileNumberFormat { get; private set; }

    public bool DisableFrontNormalization { get; set; }

    public static SipFeatureSettings Create(bool available, bool enabled)
    {
        return new SipFeatureSettings(available, enabled);
    }

    public static SipFeatureSettings Create(SipFeatureLimit limit, SipFeatureOptions options)
    {
        // Besides Available, EnableIncomingCalls is the only value taken from the limit;
        // everything else, the password included, comes from the options.
        return new SipFeatureSettings(limit.Available, options.Enabled)
            {
                EnableIncomingCalls = limit.EnableIncomingCalls,
                EnableEarlyMedia = options.EnableEarlyMedia,
                AuthName = options.AuthName,
                Domain = options.Domain,
                DisableFrontNormalization = options.DisableFrontNormalization,
                DisableSRTP = options.DisableSRTP,
                DisableTcp = options.DisableTcp,
                MobileNumberFormat = options.MobileNumberFormat,
                OutgoingPort = options.OutgoingPort,
                ServerAddress = options.ServerAddress,
                Username = options.Username,
                Password = options.Password,
                Registrar = options.Registrar,
                SipOutboundProxy = options.SipOutboundProxy,
            };
    }

    /// <summary>
    /// Available is not touched here, and neither is OutgoingPort, which keeps its current value.
    /// </summary>
    public void Modify(bool enabled, string serverAddress, string domain, string username, string password, string registrar, bool enableIncomingCalls, string? sipProxy = null, string? authName = null, bool disableTcp = false, bool disableSRTP = false, MobileNumberFormat? mobileNumberFormat = null, bool disableFrontNormalization = false, bool enableEarlyMedia = false)
    {
        Enabled = enabled;
        ServerAddress = serverAddress;
        Domain = domain;
        Username = username;
        Registrar = registrar;
        EnableIncomingCalls = enableIncomingCalls;
        Password = password;
        SipOutboundProxy = sipProxy ?? String.Empty;
        AuthName = authName ?? String.Empty;
        DisableSRTP = disableSRTP;
        DisableTcp = disableTcp;
        // A null format keeps the stored one, so this method can set or replace MobileNumberFormat
        // but can never clear it.
        if (mobileNumberFormat is not null)
            MobileNumberFormat = mobileNumberFormat;
        DisableFrontNormalization = disableFrontNormalization;
        EnableEarlyMedia = enableEarlyMedia;
    }

    public static SipFeatureSettings CreateDefault()
    {
        // The default is neither available nor enabled and has no server or domain, so Configured
        // is false.
        return new SipFeatureSettings(available: false, enabled: false);
    }

    public void SetEnableIncomingCalls(bool enableIncomingCalls)
    {
        EnableIncomingCalls = enableIncomingCalls;
    }

    public SipFeatureOptions CreateOptions()
    {
        // The argument order must match the SipFeatureOptions constructor: AuthName sits between
        // Password and Registrar, and the proxy follows the registrar.
        return new SipFeatureOptions(Enabled, ServerAddress, Domain, Username, Password, AuthName, Registrar, SipOutboundProxy, DisableTcp, DisableSRTP, OutgoingPort, MobileNumberFormat, DisableFrontNormalization, EnableEarlyMedia);
    }

    public SipFeatureLimit CreateLimit()
    {
        return new SipFeatureLimit(Available, EnableIncomingCalls);
    }
}
