/*
 * Parameters given to a SIP bridge when it starts: the room URL, display contact, video settings,
 * call length limit and a sign-in token key. SipBridgeTasksService.CreateStartSipBridgeParams
 * fills them from a task.
 */
using TelnoVik.Talk.Broadcasting.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;

public class StartSipBridgeParams
{
    public StartSipBridgeParams(
        string sipBridgeUrl,
        string sipContact,
        int? fps,
        bool isVideoCall,
        TimeSpan maxDuration,
        DisplayResolution? displayResolution,
        string signInToken)
    {
        SipBridgeUrl = sipBridgeUrl;
        SipContact = sipContact;
        Fps = fps;
        IsVideoCall = isVideoCall;
        MaxDuration = maxDuration;
        DisplayResolution = displayResolution;
        SignInToken = signInToken;
    }

    public DisplayResolution? DisplayResolution { get; private set; }
    /// <summary>
    /// CreateStartSipBridgeParams sets this from the options even for audio calls, whose URL omits
    /// fps.
    /// </summary>
    public int? Fps { get; set; }
    public bool IsVideoCall { get; set; }
    public TimeSpan MaxDuration { get; set; }
    public string? SipBridgeUrl { get; set; }
    public string? SipContact { get; set; }
    public string? SignInToken { get; set; }
}
