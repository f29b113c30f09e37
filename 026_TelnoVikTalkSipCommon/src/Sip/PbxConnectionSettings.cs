using SIPSorcery.Sys;

namespace TelnoVik.Talk.Sip.Common.Sip;

/// <summary>
/// Init-only connection settings for a PBX or SIP trunk. Every string is nullable and nothing here
/// checks them, so consumers must handle missing values themselves.
/// </summary>
public class PbxConnectionSettings
{
    // If SIP server requires authentication, these credentials will be used.
    public string? ServerAddress { get; init; }
    /// <summary>
    /// Carries no comment of its own; the credentials note above sits on ServerAddress but covers
    /// these account fields.
    /// </summary>
    public string? Domain { get; init; }
    public string? Username { get; init; } // Optional. If blank the SIP username will be used.
    public string? Password { get; init; }
    public string? FromDomain { get; init; } // Optional - The SIP from domain to use in register requests.
    public bool EnableSetNumberFrom { get; init; } // Optional - flag to spoof from domain.
    public string? Registrar { get; init; } // Required for SIP Trunks
    public bool DisableTcp { get; init; } // Optional argument to prevent outbound calls being dispatched via TCP.
    public bool DisableSRTP { get; init; } // Optional argument to disable media encryption.
    public string? AuthName { get; init; } // Optional. If blank the SIP username will be used.
    public string? SipOutboundProxy { get; init; } // Optional. Only applies if the SIP ACCOUNT has an OUTBOUND PROXY SET.
    public int? OutgoingPort { get; init; } // Optional port to send outbound calls from. Often not required as a dynamically chosen port will be available.
    public bool EnableEarlyMedia { get; init; } // Option that enable early media for FreeSWITCH outbound calls
}
