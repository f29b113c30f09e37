/*
 * Connects one browser-side WebRTC client, over a WebSocket signalling channel, to a call whose
 * codecs are chosen on the SIP side. SetCodecs completes a shared task that every codec-dependent
 * step awaits: building the peer connection, re-creating tracks, requesting key frames and passing
 * on room permissions. CreatePeerMediaConnection builds video, slides and audio tracks from those
 * codecs and hooks the media events into the base channel. It sends the first offer only when the
 * connection's "role" query value is "offer"; otherwise it answers the remote offer. Incoming
 * signalling messages drive SDP and ICE exchange, screen sharing events and ping replies, and
 * Dispose tears all of it down once.
 */
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.Common.Logs;
using TelnoVik.Talk.Common.Logs.Log;
using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Common.WebRtc.Extensions;
using TelnoVik.Talk.Common.WebRtc.Logs;
using TelnoVik.Talk.Sip.Common.Codecs;
using TelnoVik.Talk.SipGateway.Configuration;
using TelnoVik.Talk.SipGateway.Fork;
using TelnoVik.Talk.SipGateway.Signalling;

namespace TelnoVik.Talk.SipGateway.Services;

internal class WebRtcPeer : ChannelBase, IWebRtcPeer
{
    /// <summary>
    /// Upper bound, passed to the base channel, on the interval between periodic key frame
    /// requests.
    /// </summary>
    protected override TimeSpan MaxUpdateKeyFrameInterval => TimeSpan.FromSeconds(30);
    /// <summary>
    /// Completed exactly once by SetCodecs, or faulted by Dispose. WaitSipConnected awaits it, so
    /// nothing that depends on codecs runs before the SIP side has negotiated.
    /// </summary>
    private readonly TaskCompletionSource<SipCodecsInformation> _sipCodecInformationCompletionSource = new();
    private TalkRTCPeerConnection? _peerMediaConnection;
    private WebSocketWebRtcSignalling _signallingConnection;
    /// <summary>
    /// Starts unset and is set only by AddSlidesTrack. NotifyScreenSharingStarted blocks on it so
    /// that the client learns of screen sharing only after the slides track exists.
    /// </summary>
    private readonly ManualResetEvent _slidesTrackReady = new(false);
    private readonly SipGatewayConfiguration _sipGatewayConfiguration;
    /// <summary>
    /// Serialises ReinitTrack calls, so that two remove/add/renegotiate sequences never interleave
    /// on the same peer connection.
    /// </summary>
    private readonly SemaphoreSlim _reinitTrackLock = new(1, 1);

    /// <summary>
    /// Per-track bitrate starts at 2,000,000 bps, between the 1,200,000 minimum and the 3,000,000
    /// maximum declared below.
    /// </summary>
    protected override uint currentBitRatePerTrack { get; set; } = 2_000_000U;

    public WebRtcPeer(
        WebSocketWebRtcSignalling signallingConnection,
        ILogger logger,
        SipGatewayConfiguration sipGatewayConfiguration)
        : base(
            logger.WithContext(new Dictionary<string, object>
            {
                ["connectionType"] = "WebRtc"
            }))
    {
        _signallingConnection = signallingConnection;
        _sipGatewayConfiguration = sipGatewayConfiguration;
        _signallingConnection.MessageReceived += HandleSignallingMessage;
    }

    protected override uint minBitRatePerTrack => 1_200_000U;
    protected override uint maxBitRatePerTrack => 3_000_000U;
    protected override bool MediaMultiplex => true;
    /// <summary>
    /// Gives the base channel the peer connection as its RTP session; this is null until
    /// CreatePeerMediaConnection has built it.
    /// </summary>
    protected override RTPSession? _RtpSession => _peerMediaConnection;

    public WebSocketWebRtcSignalling SignallingConnection

    {
        get => _signallingConnection;
        // Replaces the signalling socket, for example when the client reconnects. Assigning the
        // same instance returns early, so that the live socket is not closed.
        set
        {
            if (_signallingConnection == value)
                return;
            var oldWebSocket = _signallingConnection;

            _signallingConnection = value;
            // The handler is moved before the old socket is closed, so nothing the old socket
            // emits while closing reaches HandleSignallingMessage.
            oldWebSocket.MessageReceived -= HandleSignallingMessage;
            _signallingConnection.MessageReceived += HandleSignallingMessage;
            oldWebSocket.Close();
        }
    }

    public void Dispose()
    {
        // The plain check is a cheap early exit; the CompareExchange below guarantees that only
        // one caller, even under concurrent calls, runs the teardown.
        if (_isDisposed == 1)
            return;
        if (Interlocked.CompareExchange(ref _isDisposed, 1, 0) == 0)
        {
            IsConnected = false;
            try
            {
                // Faults the pending codec task, so anything awaiting WaitSipConnected stops with
                // TaskCanceledException instead of waiting forever.
                if (!_sipCodecInformationCompletionSource.Task.IsCompleted)
                    _sipCodecInformationCompletionSource.SetException(new TaskCanceledException());
                CloseSignallingConnection();
                _peerMediaConnection?.Dispose();
                _reinitTrackLock.Dispose();
            }
            catch (Exception e)
            {
                // Teardown errors are only logged, so base.Dispose still runs afterwards.
                _logger.LogDebug(e, "Ошибка при уничтожении объекта WebRtcPeer");
            }

            base.Dispose();
        }
    }

    /// <summary>
    /// Must be called once. A second call, or a call after Dispose has faulted the task, makes
    /// SetResult throw InvalidOperationException.
    /// </summary>
    public void SetCodecs(SipCodecsInformation sipCodecsInformation)
    {
        _sipCodecInformationCompletionSource.SetResult(sipCodecsInformation);
    }

    public ILogger? ContextLogger
    {
        get => _logger;
        set => _logger = value!;
    }

    protected override async Task RequestKeyFrameInternal()
    {
        // Waits for the SIP codecs. Audio-only calls have no video to refresh, and a closed or
        // still-connecting peer is skipped silently.
        var sipCodecsInformation = await WaitSipConnected();
        if (sipCodecsInformation.IsOnlyAudio)
            return;
        if (_peerMediaConnection is { connectionState: RTCPeerConnectionState.connected })
        {
            try
            {
                foreach (var streamCast in _peerMediaConnection.VideoStreamList)
                {
                    // Each PLI names the local track's SSRC as the sender and the remote track's
                    // SSRC as the media source, so the browser is asked for a key frame on the
                    // stream it is sending us.
                    var senderSsrc = streamCast.LocalTrack.Ssrc;
                    var mediaSs = streamCast.RemoteTrack.Ssrc;
                    var feedback = new RTCPFeedback(senderSsrc, mediaSs, PSFBFeedbackTypesEnum.PLI);
                    streamCast.SendRtcpFeedback(feedback);
                }

                _logger.LogDebug("Запрос KeyFrame");
            }
            catch (Exception e)
            {
                _logger.LogDebug(e, "Возникло исключение при запросе ключевого кадра");
            }
        }
    }

    public override void NotifyScreenSharingStarted()
    {
        // Waits up to 30 seconds for the slides track. If the track never appears in that time,
        // the notification is dropped rather than sent for a track the client cannot see.
        if (!_slidesTrackReady.WaitOne(TimeSpan.FromSeconds(30)))
        {
            return;
        }


        var message = new SignallingMessage {SignalType = SignalType.ScreenSharingStarted};
        _signallingConnection.SafeSend(message);
    }

    public override void NotifyScreenSharingStopped()
    {
        var message = new SignallingMessage {SignalType = SignalType.ScreenSharingStopped};
        _signallingConnection.SafeSend(message);
    }

    public override void NotifyScreenSharingPermissionChanged(bool isScreenSharingAllowed)
    {
    }

    /// <summary>
    /// Replaces the local track at streamIndex with a new one built from the current SIP codecs,
    /// then renegotiates if the connection reports that it needs to. An out-of-range index, like
    /// any other error, is logged and swallowed.
    /// </summary>
    public override async Task ReinitTrack(int streamIndex, SDPMediaTypesEnum mediaType)
    {
        if (_peerMediaConnection == null)
            return;

        try
        {
            // The lock is taken before waiting for codecs, so queued reinit requests run in
            // arrival order once the codecs are known.
            await _reinitTrackLock.WaitAsync();
            var sipCodecsInformation = await WaitSipConnected();

            if (mediaType == SDPMediaTypesEnum.audio)
            {
                var allAudioTracks = _peerMediaConnection.AudioStreamList;
                var oldAudioTrack = allAudioTracks[streamIndex].LocalTrack;

                // A new track is added only when the old one was actually removed; otherwise the
                // stream list is left unchanged.
                if (_peerMediaConnection.removeTrack(oldAudioTrack))
                {
                    var newListAudioFormats = new List<AudioFormat>
                    {
                        sipCodecsInformation.AudioFormat!.Value
                    };
                    var newAudioTrack =
                        new MediaStreamTrack(newListAudioFormats, MediaStreamStatusEnum.SendRecv, false);
                    _peerMediaConnection.addTrack(newAudioTrack);
                }
            }
            else if (mediaType == SDPMediaTypesEnum.video && !sipCodecsInformation.IsOnlyAudio)
            {
                var allVideoTracks = _peerMediaConnection.VideoStreamList;
                var oldVideoTrack = allVideoTracks[streamIndex].LocalTrack;
                if (_peerMediaConnection.removeTrack(oldVideoTrack))
                {
                    // Index 0 is the main camera track, which CreatePeerMediaConnection adds
                    // first; any other index takes the slides format. For example, streamIndex 1
                    // uses SlidesVideoFormat.
                    var format = streamIndex == 0 ? sipCodecsInformation.VideoFormat : sipCodecsInformation.SlidesVideoFormat;
                    var newVideoTrack = new MediaStreamTrack(new List<VideoFormat>
                    {
                        format!.Value.VideoFormat
                    }, MediaStreamStatusEnum.SendRecv, false);
                    _peerMediaConnection.addTrack(newVideoTrack);
                }
            }

            if (_peerMediaConnection.RequireRenegotiation)
                await SendOffer();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error while reinit track");
        }
        finally
        {
            _reinitTrackLock.Release();
        }
    }

    /// <summary>
    /// The event id is forwarded to the client as a DTMF signalling message rather than as an RTP
    /// event.
    /// </summary>
    public override void SendRtpEvent(byte eventId, int duration)
    {
        var message = new SignallingMessage {SignalType = SignalType.DtmfTone, DtmfEventId = eventId};
        _signallingConnection.SafeSend(message);
    }

    public Guid? GetSessionId()
    {
        // Returns null when the "sessionId" query value is missing or is not a valid GUID.
        if (Guid.TryParse(_signallingConnection.GetQueryString("sessionId"), out var sessionId))
            return sessionId;
        return null;
    }

    /// <summary>
    /// Returns true only for a live, connected peer. A disconnected or failed peer is torn down
    /// through InternalDisconnect, and states such as new or connecting simply return false.
    /// </summary>
    protected override Task<bool> EnsureConnected()
    {
        if (_peerMediaConnection is not { } conn || _isDisposed == 1)
            return Task.FromResult(false);
        if (conn.connectionState == RTCPeerConnectionState.connected)
            return Task.FromResult(true);
        if (conn.connectionState is RTCPeerConnectionState.disconnected or RTCPeerConnectionState.failed)
        {
            InternalDisconnect();
        }

        return Task.FromResult(false);
    }


    public async Task CreatePeerMediaConnection()
    {
        _logger.LogInformation("Начали создавать подключение {connectionId}", _logger.GetConnectionId());
        try
        {
            // Nothing can be built until the SIP side supplies codecs. If Dispose faults the task
            // first, the exception lands in the catch below.
            var sipCodecsInformation = await WaitSipConnected();

            // Binding to port 0 lets the media port be chosen from the dynamic range. All
            // interface addresses are offered as ICE candidates.
            _peerMediaConnection = new TalkRTCPeerConnection(
                new RTCConfiguration {X_ICEIncludeAllInterfaceAddresses = true},
                bindPort: 0,
                portRange: RtpPortRangeConfiguration.DynamicPortRange,
                logger: _logger);
            var audioTrack = new MediaStreamTrack([sipCodecsInformation.AudioFormat!.Value], MediaStreamStatusEnum.SendRecv);
            // Video tracks are added ahead of audio, so that VideoStreamList index 0 is the camera
            // track that ReinitTrack and the slides logic assume.
            if (!sipCodecsInformation.IsOnlyAudio)
            {
                //choose 0 idx - as main camera video
                var videoTrack = new MediaStreamTrack([sipCodecsInformation.VideoFormat!.Value.VideoFormat], MediaStreamStatusEnum.SendRecv, isScreenSharing: true);
                _peerMediaConnection.addTrack(videoTrack);

                // If the slides format is already known, the track is added now and goes into the
                // first offer. Otherwise it is added when the format arrives, followed by a fresh
                // offer that announces it to the client.
                if (sipCodecsInformation.SlidesVideoFormat != null)
                    AddSlidesTrack(sipCodecsInformation.SlidesVideoFormat.Value.VideoFormat);
                else
                    sipCodecsInformation.SlidesVideoFormatChanged += slidesVideoFormat =>
                    {
                        // The handler runs on the thread pool, so the code raising
                        // SlidesVideoFormatChanged does not wait for track creation and
                        // renegotiation.
                        _ = Task.Run(async () =>
                        {
                            AddSlidesTrack(slidesVideoFormat);
                            await SendOffer();
                        });
                    };
            }

            _peerMediaConnection.addTrack(audioTrack);
            _peerMediaConnection.onconnectionstatechange += PeerMediaConnectionOnonconnectionstatechange;
            _peerMediaConnection.OnRtpPacketReceivedByIndex += OnPacketReceived;
            _peerMediaConnection.OnTimeout += OnMediaConnectionTimeout;
            _peerMediaConnection.OnReceiveReportByIndex += OnReceiveReport;
            _peerMediaConnection.OnRtxRtpPacketReceivedByIndex += OnRtxPacketReceived;
            _peerMediaConnection.OnVideoFrameReceivedByIndex += RtpSessionOnVideoFrameReceivedByIndex;
            // Sent-report logging is wired only when video is present.
            if (!sipCodecsInformation.IsOnlyAudio)
                _peerMediaConnection.OnReportReadyToSendByIndex += LogSendRtpReport;
            _rtpStatisticsLogger = new RtpStatisticsLogger(_logger);
            StartPeriodicRequestKeyFrame();
            // Candidates are forwarded only after a remote offer has arrived or negotiation is
            // stable. Candidates gathered in any other signalling state are not sent.
            _peerMediaConnection.onicecandidate += iceCandidate =>
            {
                if (_peerMediaConnection.signalingState is RTCSignalingState.have_remote_offer or RTCSignalingState.stable)
                {
                    SendIceCandidate(iceCandidate);
                }
            };

      
            _logger.LogDebug("PeerMediaConnection");

            // With role "offer" the gateway starts negotiation. Otherwise it waits for the
            // client's offer, which HandleDescriptionMessage answers.
            if (_signallingConnection.GetQueryString("role") == "offer")
                await SendOffer();
        }
        catch (Exception e)
        {
            _logger.LogDebug(e, "Не удалось создать RTCPeerConnection");
        }
    }

    private void PeerMediaConnectionOnonconnectionstatechange(RTCPeerConnectionState state)
    {
        _logger.LogDebug("Изменение состояния у подключения {state}", state);
        try
        {
            // On connect, the local SSRCs are logged and a key frame is requested at once, so
            // video starts without waiting for the periodic request.
            if (state == RTCPeerConnectionState.connected)
            {
                IsConnected = true;
                LogWebRtcConnected();
                RequestKeyFrame();
            }
            else if (state == RTCPeerConnectionState.failed ||
                     state == RTCPeerConnectionState.disconnected ||
                     state == RTCPeerConnectionState.closed)
            {
                IsConnected = false;
                InternalDisconnect();
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning("Ошибка изминения состояния {errorMessage}, {state}", e.Message, state);
        }
    }

    /// <summary>
    /// Adds the slides track with the H264WithoutExtensions form of the format and picks the
    /// resolution and frame rate from the configured aspect ratio, pixel budget, frame rates and
    /// levels. It sends those parameters to the client and only then releases
    /// NotifyScreenSharingStarted.
    /// </summary>
    private void AddSlidesTrack(VideoFormat videoFormat)
    {
        var videoSlidesTrack = new MediaStreamTrack([videoFormat.H264WithoutExtensions()], MediaStreamStatusEnum.SendRecv, isScreenSharing: true);
        _peerMediaConnection!.addTrack(videoSlidesTrack);
        var displayResolution = DisplayResolutionPicker.PickDisplayResolution(
            videoFormat,
            _sipGatewayConfiguration.AspectRatioWidth,
            _sipGatewayConfiguration.AspectRatioHeight,
            _sipGatewayConfiguration.SlidesTargetPixelPerFrame,
            DisplayResolutionPickerStrategy.BestResolution,
            _sipGatewayConfiguration.AvailableFps,
            _sipGatewayConfiguration.ResolutionLevels
        );
        _logger.LogDebug("Для потока презентации выбраны параметры видео {width}x{height} {framePerSecond} fps", displayResolution.Width, displayResolution.Height, displayResolution.FramePerSecond);
        var message = new SignallingMessage {SignalType = SignalType.ScreenSharingTrackParams, TrackParams = displayResolution};
        _signallingConnection.SafeSend(message);
        _slidesTrackReady.Set();
    }

    private void SendIceCandidate(RTCIceCandidate candidate)
    {
        var message = new SignallingMessage
        {
            SignalType = SignalType.IceCandidate,
            Candidate = new RTCIceCandidateInit
            {
                candidate = "candidate:" + candidate.candidate,
                sdpMid = candidate.sdpMid,
                usernameFragment = candidate.usernameFragment,
                sdpMLineIndex = candidate.sdpMLineIndex
            }
        };
        _signallingConnection.SafeSend(message);
    }

    /// <summary>
    /// Creates an offer, runs its SDP through EnableNack, EnableNackPli and EnableRemb, then
    /// re-serialises it. The rewritten text is both set as the local description and sent, so both
    /// sides see the same SDP.
    /// </summary>
    private async Task SendOffer()
    {
        var offerSdp = _peerMediaConnection!.createOffer();
        var sdp = SDP.ParseSDPDescription(offerSdp.sdp);
        sdp.EnableNack();
        sdp.EnableNackPli();
        sdp.EnableRemb();
        offerSdp.sdp = sdp.ToString();
        await _peerMediaConnection.setLocalDescription(offerSdp).ConfigureAwait(false);
        _logger.LogDebug("Sending SDP offer to client {userEndPoint}.", _signallingConnection.UserEndPoint);
        _logger.LogInformation("{offerSdp}", offerSdp.sdp);
        var message = new SignallingMessage
        {
            SignalType = SignalType.Description,
            Description = offerSdp
        };
        _signallingConnection.SafeSend(message);
    }

    private void LogWebRtcConnected()
    {
        foreach (var videoTrack in _peerMediaConnection!.VideoStreamList)
            _logger.LogDebug("Local video track {videoLocalTrack}", videoTrack.LocalTrack.Ssrc);

        foreach (var audioTrack in _peerMediaConnection.AudioStreamList)
            _logger.LogDebug("Local audio track {audioLocalTrack}", audioTrack.LocalTrack.Ssrc);
    }

    /// <summary>
    /// Declared async void as an event handler, so every await is inside the try; an exception
    /// escaping it could not be observed by the caller.
    /// </summary>
    private async void HandleSignallingMessage(SignallingMessage signallingMessage)
    {
        try
        {
            switch (signallingMessage.SignalType)
            {
                case SignalType.IceCandidate:
                    HandleIceCandidateMessage(signallingMessage.Candidate);
                    break;
                case SignalType.Description:
                    await HandleDescriptionMessage(signallingMessage.Description!);
                    break;
                case SignalType.ScreenSharingStarted:
                    RaiseScreenSharingStarted();
                    break;
                case SignalType.ScreenSharingStopped:
                    RaiseScreenSharingStopped();
                    break;
                case SignalType.Ping:
                    // Pings are answered immediately, with no wait on codecs.
                    _signallingConnection.SafeSend(new SignallingMessage {SignalType = SignalType.Pong});
                    break;
                case SignalType.Permissions:
                    await HandlePermissionMessage(signallingMessage.RoomPermission!);
                    break;
                // Pong, Hangup and unknown types are deliberately ignored.
                case SignalType.Pong:
                case SignalType.Hangup:
                default:
                    break;
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Ошибка при обработки сигналинга от webRtc");
        }
    }

    private async Task HandlePermissionMessage(RoomPermission roomPermission)
    {
        // Permission changes are held back until the SIP codecs are known, so the status event is
        // not raised before the call is set up.
        await WaitSipConnected();
        RaiseScreenSharingStatusChanged(roomPermission.CanShareScreen);
    }

    private async Task<SipCodecsInformation> WaitSipConnected() =>
        await _sipCodecInformationCompletionSource.Task;

    private async Task HandleDescriptionMessage(RTCSessionDescriptionInit descriptionInit)
    {
        _logger.LogDebug("Got remote SDP, type {type}.", descriptionInit.type);
        // A rejected remote description ends the session: the peer connection and the signalling
        // socket are both closed, and any error doing so is ignored.
        var result = _peerMediaConnection!.setRemoteDescription(descriptionInit);
        if (result != SetDescriptionResultEnum.OK)
        {
            _logger.LogDebug("Failed to set remote description, {result}.", result);
            try
            {
                _peerMediaConnection.Close("failed to set remote description");
                CloseSignallingConnection();
            }
            catch
            {
                // ignore
            }
        }
        else if (_peerMediaConnection.signalingState == RTCSignalingState.have_remote_offer)
        {
            var answerSdp = _peerMediaConnection.createAnswer();
            await _peerMediaConnection.setLocalDescription(answerSdp).ConfigureAwait(false);
            _logger.LogDebug("Sending SDP answer to client {userEndPoint}.", _signallingConnection.UserEndPoint);
            var message = new SignallingMessage
            {
                SignalType = SignalType.Description,
                Description = answerSdp
            };
            _signallingConnection.SafeSend(message);
        }
    }

    private void HandleIceCandidateMessage(RTCIceCandidateInit? iceCandidateInit)
    {
        _logger.LogDebug("Got remote ICE candidate.");
        _peerMediaConnection!.addIceCandidate(iceCandidateInit);
    }

    /// <summary>
    /// Sends Hangup before unsubscribing and closing, so the client is told the session ended; any
    /// failure along the way is ignored.
    /// </summary>
    private void CloseSignallingConnection()
    {
        try
        {
            _signallingConnection.SafeSend(new SignallingMessage {SignalType = SignalType.Hangup});
            _signallingConnection.MessageReceived -= HandleSignallingMessage;
            _signallingConnection.Close();
        }
        catch
        {
            // Ignore
        }
    }
}
