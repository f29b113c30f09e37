/*
 * Receive-side audio option; SkipPacketsIfNoVoice is false when the key is not bound.
 */
namespace TelnoVik.Talk.SipAdapter.Configuration;

public class ReceiveAudioConfiguration
{
    public bool SkipPacketsIfNoVoice { get; set; }
}
