/*
 * Opt-in flag. Conference builds a voice analyzer only when this is true.
 */
namespace TelnoVik.Talk.ConferenceTools.Conference;

public class ReceiveAudioOptions
{
    public bool SkipPacketsIfNoVoice { get; set; }
}
