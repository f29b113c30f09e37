/*
 * JID state shared by the session and the Jingle handler: a fixed room JID and a sign-in JID that
 * stays null until sign-in.
 */
using SharpXMPP.XMPP;

namespace TelnoVik.Talk.ConferenceTools.Session;

public class XMPPVariables
{
    public XMPPVariables(JID roomJid)
    {
        RoomJid = roomJid;
    }

    public JID? SignInJid { get; set; }
    public JID RoomJid { get; private set; }
}
