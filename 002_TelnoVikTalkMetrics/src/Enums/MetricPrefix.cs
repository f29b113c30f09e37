/*
 * Holds a fixed set of named string constants, mostly with lower camel-case values; the class has
 * no state or methods, so nothing here runs or needs a call order.
 */
namespace TelnoVik.Talk.Metrics.Enums;

/// <summary>
/// Because these are const fields, C# copies each value into any assembly that uses it at compile
/// time, so changing a value takes effect there only after that assembly is rebuilt.
/// </summary>
public static class MetricPrefix
{
    public const string Settings                = "settings";
    public const string CreateRoom              = "createRoom";
    public const string Meeting                 = "meeting";
    public const string Sip                     = "sip";
    public const string Database                = "database";
    public const string Poll                    = "poll";
    public const string Kiosk                   = "kiosk";
    public const string Room                    = "room";
    public const string Application             = "application";
    public const string Conference              = "conference";
    public const string Chat                    = "chat";
    public const string EntranceToRoom          = "entranceToRoom";
    public const string MiroImport              = "miroImport";
    public const string Whiteboards             = "whiteboards";
    public const string Demonstration           = "demonstration";
    public const string Dashboard               = "dashboard";
    public const string RecordingPageVideoPlayer      = "recordingPageVideoPlayer";
    public const string Federations             = "federations";
    public const string RecordingPage = "recordingPage";
    public const string RecordingProtocol = "recordingProtocol";
    public const string RecordingSummary = "recordingSummary";
    public const string RecordingTranscription = "recordingTranscription";
    /// <summary>
    /// Callers receive the value "soundPad", whose capital P differs from the member name's
    /// spelling.
    /// </summary>
    public const string Soundpad = "soundPad";
    public const string Files = "files";
    /// <summary>
    /// This value starts with a capital letter, so a case-sensitive comparison will not match
    /// "domains".
    /// </summary>
    public const string Domains = "Domains";
    public const string Dlp = "dlp";
    public const string Roles = "roles";
    public const string DeepfakeDetection = "deepfakeDetection";
}
