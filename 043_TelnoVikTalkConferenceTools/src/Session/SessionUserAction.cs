/*
 * Presence event payload: the participant's JID, whether it is this session, its profile, and on
 * departure its remote audio SSRCs.
 */
namespace TelnoVik.Talk.ConferenceTools.Session;

public class SessionUserAction
{
    public string Jid { get; set; }
    public bool IsMe { get; set; }
    public SessionUser SessionUser { get; set; }
    public SessionUserActionDisconnectedInfo DisconnectedInfo { get; set; }
}

public class SessionUserActionDisconnectedInfo
{
    public uint[] AudioSsrcs { get; set; } = Array.Empty<uint>();
}
