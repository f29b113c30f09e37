/*
 * Lowercase names of subscription modificators, plus a check that a given name is one of them
 * whatever its letter case.
 */
namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public static class ModificatorName
{
    public const string VideoTerminal = "videoterminal";
    public const string DeepfakeDetector = "deepfake_detector";
    public const string Sip = "sip";
    public const string Invites = "invites";
    public const string Messenger = "messenger";
    public const string ClientsTelemetry = "clientstelemetry";
    public const string Dlp = "dlp";
    public const string Whiteboards = "whiteboards";
    public const string WhiteboardsUnlimited = "whiteboards_unlimited";

    public static bool IsValid(string modificatorName)
    {
        // Lowercasing the input makes the match case-insensitive, so "SIP" passes; a null name
        // throws here.
        return AllModificatorNames.Contains(modificatorName.ToLowerInvariant());
    }

    /// <summary>
    /// A new constant must also be added to this list, or IsValid rejects it.
    /// </summary>
    private static readonly List<string> AllModificatorNames =
    [
        VideoTerminal,
        Sip,
        Invites,
        DeepfakeDetector,
        Messenger,
        ClientsTelemetry,
        Dlp,
        Whiteboards,
        WhiteboardsUnlimited
    ];
}
