/*
 * Takes the first eight characters of the full JID; a shorter JID makes Substring throw.
 */
using SharpXMPP.XMPP;

namespace TelnoVik.Talk.ConferenceTools.Session;

public class SessionHelper
{
    public static string GetPrefix(JID signInJid)
    {
        return signInJid.FullJid.Substring(0, 8);
    }
}
