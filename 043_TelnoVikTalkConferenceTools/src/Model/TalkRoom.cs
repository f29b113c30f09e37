/*
 * Room lookup result; ConferenceId goes into the session's websocket URI.
 */
namespace TelnoVik.Talk.ConferenceTools.Model;

public class TalkRoom
{
    public string ConferenceId { get; set; }
    
    public bool AllowAnonymous { get; set; }
}
