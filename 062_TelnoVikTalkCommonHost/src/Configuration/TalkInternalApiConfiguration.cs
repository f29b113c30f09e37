/*
 * Settings object holding the internal API key, which stays empty unless configured.
 */
using TelnoVik.Talk.Common.CodeAnalyzers.Abstractions;

namespace TelnoVik.Talk.Common.Host.Configuration;

public class TalkInternalApiConfiguration
{
    [AllowMutable]
    public string TalkInternalApiKey { get; set; } = string.Empty;
}
