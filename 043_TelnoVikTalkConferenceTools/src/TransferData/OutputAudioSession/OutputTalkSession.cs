/*
 * Manages one UserSession for a session user. Start stores the caller's peer-connection setup
 * callback in the options, builds the session and awaits its start with 5000 as the argument. The
 * certificate manager is created once in the constructor and reused by every session that Start
 * creates.
 */
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using TelnoVik.Talk.Common.WebRtc.Certificate;
using TelnoVik.Talk.ConferenceTools.Session;
using TelnoVik.Talk.ConferenceTools.Tools;

namespace TelnoVik.Talk.ConferenceTools.TransferData.OutputAudioSession;

public class OutputTalkSession : IOutputSession
{
    private readonly SessionUser _sessionUser;
    private readonly UserSessionOptions _userSessionOptions;
    private readonly ILogger _logger;

    private UserSession? _userSession;
    private ICertificateManager _certificateManager;

    public OutputTalkSession(SessionUser sessionUser, UserSessionOptions userSessionOptions, ILogger logger)
    {
        _sessionUser = sessionUser;
        _userSessionOptions = userSessionOptions;
        _logger = logger;
        _certificateManager = ConferenceCertificateManagerFactory.Create();
    }

    public async Task Start(Action<RTCPeerConnection> initRtcPeerConnectionAction)
    {
        // Writes into the options object passed to the constructor, so the caller's instance also
        // holds the callback.
        _userSessionOptions.InitRtcPeerConnectionAction = initRtcPeerConnectionAction;
        _userSession = new UserSession(_certificateManager, _sessionUser, _userSessionOptions, _logger);
        await _userSession.Start(5000);
    }

    public async Task Stop()
    {
        // Calling Stop before Start does nothing, and the session reference is kept after
        // disposal.
        if (_userSession != null)
        {
            await _userSession.DisposeAsync();
        }
    }
}
