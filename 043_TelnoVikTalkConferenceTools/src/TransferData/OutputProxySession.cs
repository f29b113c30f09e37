/*
 * Answers WebRTC offers that arrive over a WebSocket. Start stores a setup callback and connects.
 * When the socket opens, a peer connection is built with the local certificate and one
 * send-receive audio track, and the callback gets it before any signaling. Each incoming message
 * that parses as a session description is applied as the remote description. If that leaves a
 * remote offer pending, an answer is created, set locally and sent back as JSON. Stop closes the
 * peer connection and the socket.
 */
using Microsoft.Extensions.Logging;
using Org.BouncyCastle.Security;
using TelnoVik.Talk.ConferenceTools.Certificate;
using SIPSorcery.Net;
using WebSocketSharp;

namespace TelnoVik.Talk.ConferenceTools.TransferData;

public class OutputProxySession : IOutputSession
{
    public OutputProxySession(string websocketUrl, List<SDPAudioVideoMediaFormat> inputAudioCapabilities, ILogger logger)
    {
        _websocketUrl = websocketUrl;
        _inputAudioCapabilities = inputAudioCapabilities;
        _logger = logger;
    }

    /// <summary>
    /// Holds no awaits; it returns once Connect returns, and all later work happens in the socket's
    /// event handlers.
    /// </summary>
    public async Task Start(Action<RTCPeerConnection> initRtcPeerConnectionAction)
    {
        _initRtcPeerConnectionAction = initRtcPeerConnectionAction;
        _client = new WebSocket(_websocketUrl);
        _client.OnOpen += onOpen;
        _client.OnError += onError;
        _client.OnMessage += onMessage;
        _client.Connect();
    }

    public async Task Stop()
    {
        if (_pc != null)
            _pc.Close("stop");
        _client?.Close();
    }

    private void onError(object? sender, WebSocketSharp.ErrorEventArgs e)
    {
        _logger.LogError(e.Exception, e.Exception.Message);
    }

    private void onMessage(object? sender, MessageEventArgs e)
    {
        _logger.LogDebug("Message:" + e.Data);
        // Messages that don't parse as a session description are only logged. A parsed one needs
        // the peer connection from onOpen to exist.
        if (RTCSessionDescriptionInit.TryParse(e.Data, out var init))
        {
            _logger.LogDebug($"Получили тип SDP от сервера {init.type}.");
            var res = _pc!.setRemoteDescription(init);
            // A rejected description ends the session by closing both the peer connection and the
            // socket.
            if (res != SetDescriptionResultEnum.OK)
            {
                _logger.LogError($"Не смогли установить RemoteDescription, {res}.");
                _pc.Close("Не смогли установить RemoteDescription");
                _client!.Close();
                return;
            }

            // Only a remote offer gets a reply. A remote answer is just applied.
            if (_pc.signalingState == RTCSignalingState.have_remote_offer)
            {
                RTCSessionDescriptionInit sdp = _pc.createAnswer(null);

                // The handler is synchronous, so setting the local description blocks until it
                // completes, before the answer is sent.
                _pc.setLocalDescription(sdp).GetAwaiter().GetResult();

                _logger.LogDebug("Отправка SDP answer на сервер " + _websocketUrl + ".");
                _client!.Send(sdp.toJSON());
            }
        }
    }

    private void onOpen(object? sender, EventArgs e)
    {
        CreatePeerConnection();
        _logger.LogDebug("Открыт вебсокет");
    }

    private void CreatePeerConnection()
    {
        // The DTLS certificate and private key come from CertificateHelper, and the certificate is
        // converted to the BouncyCastle form that RTCCertificate2 holds.
        var x509Certificate2 = CertificateHelper.Get();
        var privateKey = CertificateHelper.GetPrivateKey();
        var rtcConfiguration = new RTCConfiguration
        {
            certificates2 = new List<RTCCertificate2>
            {
                new RTCCertificate2
                {
                    Certificate = DotNetUtilities.FromX509Certificate(x509Certificate2),
                    PrivateKey = privateKey
                }
            }
        };
        _pc = new RTCPeerConnection(rtcConfiguration, 0, null, false);
        var track = new MediaStreamTrack(SDPMediaTypesEnum.audio, false, _inputAudioCapabilities, MediaStreamStatusEnum.SendRecv);
        _pc.addTrack(track);

        // The callback runs after the audio track is added and before the remote description is
        // set.
        _initRtcPeerConnectionAction!.Invoke(_pc);

        _pc.onconnectionstatechange += async state =>
        {
            if (state == RTCPeerConnectionState.connected)
            {
                _logger.LogDebug("Подключились");
            }

            _logger.LogDebug($"WebRtc соедиенние сменилос татус на {state}.");
            if (state == RTCPeerConnectionState.failed)
            {
                // A failed connection is closed here, but the WebSocket stays open.
                _pc.Close("WebRtc соединение закрыто");
            }
        };

        _pc.oniceconnectionstatechange += state => { _logger.LogDebug($"ICE соединение сменило статус на {state}."); };

        _pc.onsignalingstatechange += () =>
        {
            if (_pc.signalingState == RTCSignalingState.have_local_offer)
            {
                _logger.LogDebug($"Установка локального SDP, тип {_pc.localDescription.type}.");
                _logger.LogDebug(_pc.localDescription.sdp.ToString());
            }
            else if (_pc.signalingState == RTCSignalingState.have_remote_offer)
            {
                _logger.LogDebug($"Установка внешнего SDP, тип {_pc.remoteDescription.type}.");
                _logger.LogDebug(_pc.remoteDescription.sdp.ToString());
            }
        };
    }

    private readonly string                        _websocketUrl;
    private readonly List<SDPAudioVideoMediaFormat> _inputAudioCapabilities;
    private readonly ILogger      _logger;
    private          WebSocket?   _client;
    private          RTCPeerConnection? _pc;
    private          Action<RTCPeerConnection>? _initRtcPeerConnectionAction;
}
