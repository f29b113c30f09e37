using TelnoVik.Talk.Sip.Common.Configuration;

namespace TelnoVik.Talk.SipAdapter.Configuration;

/// <summary>
/// Bound from the "SipAdapter" section. HostName and TalkInternalApiKey are set later in code.
/// </summary>
public class SipAdapterConfiguration : SipConfiguration
{
    public string OnPremApiKey { get; set; }
    public int WaitParticipantsOnJoinTimeoutInSeconds { get; set; }
    public int HttpsPort { get; set; }
    public int? JitterBufferSizeMs { get; set; }
    public IncomingSipCallDebugConfiguration IncomingSipCallDebug { get; set; }
    public int RegistrationIntervalInSeconds { get; set; }
    public string HostName { get; set; }
    public PbxConfiguration Pbx { get; set; }
    public AudioTranscodingConfiguration AudioTranscoding { get; set; }
    public ReceiveAudioConfiguration ReceiveAudio { get; set; }
    public string ConferenceRegion { get; set; }
    public string TalkInternalApiKey { get; set; }

    /// <summary>
    /// Устаревшая опция
    /// Не запускать регистрацию на входящие во вне на скоупировые комнаты
    /// </summary>
    public bool EnableIncomingCallsToSpecificRooms { get; set; }
    
    /// <summary>
    /// Определять и бросать звонок с петлей
    /// </summary>
    public bool DetectLoop { get; set; }
}
