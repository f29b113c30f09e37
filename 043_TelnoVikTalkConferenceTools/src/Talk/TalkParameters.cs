namespace TelnoVik.Talk.ConferenceTools.Talk;

public class TalkParameters
{
    private readonly string _app;
    private readonly string _signinToken;
    private readonly string _roomName;

    public TalkParameters(string app, string signinToken, string roomName)
    {
        _roomName = roomName;
        _signinToken = signinToken;
        _app = app;
    }

    public string App => _app;

    public string AppUrl => "https://" + _app;

    public string SigninToken => _signinToken;
    public string RoomName => _roomName;
    public string TalkConference => "https://" + _app + "/" + _roomName;

    /// <summary>
    /// Puts the sign-in token in the query string, and no part of the address is URL-escaped.
    /// </summary>
    public string TalkConferenceWithToken => $"https://{_app}/{_roomName}?signin_token={_signinToken}&directEntry=1";

    /// <summary>
    /// Both overloads pass null for the pin code and ticket id, so those parameters are omitted.
    /// </summary>
    public string WebsocketUrl(string conferenceId) => XmppUrlHelper.CreateXmppEndpointUrl(_app, conferenceId, _signinToken, null, null);

    public string WebsocketUrl(string xmppPath, string conferenceId) =>
        XmppUrlHelper.CreateXmppEndpointUrlByXmppPath(xmppPath, conferenceId, _signinToken, null, null);
}
