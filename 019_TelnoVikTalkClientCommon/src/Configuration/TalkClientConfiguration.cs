/*
 * Settable pair holding a Talk address string, which defaults to empty, and an optional internal
 * API key.
 */
using TelnoVik.Talk.Common.CodeAnalyzers.Abstractions;

namespace TelnoVik.Talk.Client.Common.Configuration;

[AllowMutable]
public class TalkClientConfiguration
{
    public string TalkUrl { get; set; } = string.Empty;

    public string? TalkInternalApiKey { get; set; } = null!;
}
