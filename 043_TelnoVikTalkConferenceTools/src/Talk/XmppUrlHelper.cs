namespace TelnoVik.Talk.ConferenceTools.Talk;

public static class XmppUrlHelper
{
    public static string CreateXmppEndpointUrl(string domainAddress, string conferenceId, string token, string? pinCode, string? ticketId)
    {
        // Appends the fixed /jitsi/xmpp-websocket path to the domain before building the address.
        return CreateXmppEndpointUrlByXmppPath(domainAddress + "/jitsi/xmpp-websocket", conferenceId, token, pinCode, ticketId);
    }

    public static string CreateXmppEndpointUrlByXmppPath(string xmppPath, string conferenceId, string token, string? pinCode, string? ticketId)
    {
        // A null or empty pin code or ticket id drops that parameter entirely.
        string pinCodeParam = string.IsNullOrEmpty(pinCode) ? string.Empty : "&pinCode=" + pinCode;
        string ticketIdParam = string.IsNullOrEmpty(ticketId) ? string.Empty : "&ticketId=" + ticketId;
        return $"wss://{xmppPath}?room={conferenceId}&sessionToken={token}{pinCodeParam}{ticketIdParam}";
    }
}
