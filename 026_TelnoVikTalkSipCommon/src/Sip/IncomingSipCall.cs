/*
 * Wraps one incoming SIP INVITE as a media channel. It answers the INVITE with Trying, picks
 * codecs from the offer SDP, can send Ringing, and then builds an RTP session with an audio track,
 * optional main and slides video tracks and an optional BFCP session, and answers the call with
 * it. Events raised by the SIP agent are routed into this channel's events and the base channel's
 * events: hangup, cancel, renegotiation, DTMF and key frame requests. InitCall, or AcceptCall
 * which runs it, must complete before CreateConnection, which reads both _incomingCall and
 * SipCodecsInformation. Screen sharing to the remote side is a BFCP floor request, gated on
 * _slidesTrackReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SIPSorcery.core.BFCP;
using SIPSorcery.Net;
using SIPSorcery.net.BFCP;
using SIPSorcery.net.BFCP.Packetization;
using SIPSorcery.net.RTP;
using SIPSorcery.SIP;
using SIPSorcery.SIP.App;
using SIPSorcery.Sys;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.Common.Logs.Log;
using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Common.WebRtc.Logs;
using TelnoVik.Talk.Sip.Common.Codecs;
using TelnoVik.Talk.Sip.Common.Extensions;
using TelnoVik.Talk.Sip.Common.Fork;
using TelnoVik.Talk.Sip.Common.Telemetry;

namespace TelnoVik.Talk.Sip.Common.Sip;

public class IncomingSipCall : ChannelBase, IIncomingSipCall
{
    /// <summary>
    /// Request-URI parameter whose value becomes PinCode.
    /// </summary>
    private const string PinCodeParamName = "pin";
    /// <summary>
    /// Set as MaximumBandwidth on every track this class creates: audio, main video and slides.
    /// </summary>
    private const uint MaxBandwidth = 1800000;

    /// <summary>
    /// Agent events are subscribed here, before InitCall, so a hangup or cancel during setup still
    /// reaches OnHangup. CallId is a fresh GUID for each instance and is not read from the SIP
    /// request. Attributes falls back to an empty dictionary.
    /// </summary>
    public IncomingSipCall(TalkSIPUserAgent sipAgent,
                           SIPRequest sipRequest,
                           ISipCallsTelemetryService telemetryService,
                           ILogger logger,
                           Dictionary<string, object>? attributes = null,
                           IPAddress? localInterface = null,
                           IPAddress? externalInterface = null
    )
        : base(logger.WithContext(
                   new Dictionary<string, object>
                   {
                       {"connectionType", "sip"},
                   }))
    {
        CallId = Guid.NewGuid().ToString();
        _sipAgent = sipAgent;
        _sipRequest = sipRequest;
        _localInterface = localInterface;
        _externalInterface = externalInterface;

        _sipAgent.OnCallHungup += SipAgent_OnCallHangup;
        _sipAgent.ServerCallCancelled += SipAgent_OnServerCallCancelled;
        _sipAgent.RenegotiationStarted += AddSlidesTrackIfExists;
        _sipAgent.RenegotiationCompleted += SetSlidesTrackReadyIfExists;
        _sipAgent.OnDtmfTone += RaiseRtpEventReceived;

        SipNumber = _sipRequest.GetSipNumber();
        // Null when the request URI has no parameters or no pin parameter.
        PinCode = _sipRequest.URI?.Parameters?.Get(PinCodeParamName);

        Attributes = attributes ?? new Dictionary<string, object>();
        this.AddInitDurationTelemetrySending(telemetryService, new SipCallTelemetryContext(true));
    }

    public event Hangup OnHangup;
    public event Connected OnConnected;
    private BfcpSession? BfcpSession => _mediaSession?.BfcpSession;

    protected override RTPSession? _RtpSession => _mediaSession?.RtpSession;
    public IPAddress RemoteIpAddress => _sipAgent.RemoteIpAddress;
    public IPEndPoint IpEndPoint => _sipAgent.IpEndPoint;
    public bool IsCallActive => _sipAgent.IsCallActive;
    public string SipDomain => _sipRequest.URI.HostAddress;
    public bool HasReceivedRtpReports => base.HasReceivedRtpReports;

    public Dictionary<string, object> Attributes { get; }
    public string CallId { get; }
    public SipCodecsInformation? SipCodecsInformation { get; private set; }
    public string SipNumber { get; private set; }
    public string? PinCode { get; private set; }
    public string? Contact => _sipRequest.GetContact();
    public string? FromNumber => _sipRequest.GetFromUser();

    public void SetSessionIdContext(string sessionId)
    {
        // Replaces the logger. Objects that already received the previous logger keep the old
        // context, including the RTP and BFCP sessions built in CreateConnection.
        _logger = _logger.WithContext(new Dictionary<string, object>
        {
            {"sessionId", sessionId},
        });
    }

    public void Dispose()
    {
        // The cheap read skips the atomic step once disposal has happened. CompareExchange then
        // lets only the first caller run the teardown, even when calls race.
        if (_isDisposed == 1) return;

        if (Interlocked.CompareExchange(ref _isDisposed, 1, 0) == 0)
        {
            IsConnected = false;
            try
            {
                // The agent is cancelled, closed and disposed before the media session is
                // disposed. Exceptions from the teardown are swallowed so that Dispose does not
                // throw.
                _sipAgent.Cancel();
                _sipAgent.Close();
                _sipAgent.Dispose();
                _mediaSession?.Dispose();

                base.Dispose();
            }
            catch (Exception)
            {
            }

            base.Dispose();
        }
    }

    public async Task InitCall()
    {
        // Sends a provisional Trying response at once. The returned server user agent holds the
        // offer SDP that codec picking and the SRTP choice depend on.
        _incomingCall = await _sipAgent.AcceptCallAsync(_sipRequest, SIPResponseStatusCodesEnum.Trying);
        var offerSdp = _incomingCall.OfferSDP;
        _logger.LogDebug("offer sdp {sdp}", offerSdp);
        SipCodecsInformation = CodecPicker.PickCodecForCall(offerSdp);
        IsConnected = true;
    }

    public async Task AcceptCall()
    {
        // Runs InitCall on demand, so AcceptCall alone is enough before CreateConnection. It then
        // sends 180 Ringing.
        if (_incomingCall == null) await InitCall();
        await _incomingCall.ProgressAsync(SIPResponseStatusCodesEnum.Ringing, null, null, null, null);
    }

    public void CancelInviteCall()
    {
        // Does nothing when InitCall never ran.
        _incomingCall?.ClientTransaction.CancelCall();
    }

    /// <summary>
    /// Runs when a re-INVITE starts. A slides track is added only when the new offer carries a
    /// slides format and the session has at most one video stream. For example, with main and
    /// slides already present the count is 2 and the handler returns, so repeated re-INVITEs add no
    /// duplicate track. It relies on CreateConnection having created the RTP session and the codec
    /// information.
    /// </summary>
    private void AddSlidesTrackIfExists(SDP reInviteOffer)
    {
        var reInviteSipCodecs = CodecPicker.PickCodecForCall(reInviteOffer);

        var localTracksCount = _RtpSession.VideoStreamList.Count;
        var slidesStreamCountIncorrect = localTracksCount > 1;

        if (!reInviteSipCodecs.SlidesVideoFormat.HasValue || slidesStreamCountIncorrect) return;

        SipCodecsInformation.SlidesVideoFormat = reInviteSipCodecs.SlidesVideoFormat;
        var slidesVideoFormat = reInviteSipCodecs.SlidesVideoFormat.Value;

        // The stream label comes from the BFCP session when one exists, otherwise from the offer's
        // slides format.
        var slidesTrack = new MediaStreamTrack(slidesVideoFormat.VideoFormat, SDPMediaContentTypeEnum.slides, BfcpSession?.StreamLabel ?? slidesVideoFormat.StreamLabel)
        {
            MaximumBandwidth = MaxBandwidth
        };
        _RtpSession.addTrack(slidesTrack);
        // Resets the main video label from the re-INVITE's main video format, so the offer must
        // also carry a main video format.
        _RtpSession.VideoStream.LocalTrack.StreamLabel = reInviteSipCodecs.VideoFormat.Value.StreamLabel;
    }

    private void SetSlidesTrackReadyIfExists()
    {
        _logger.LogInformation("Renegotiation completed");

        // Called after each renegotiation and from CreateConnection. It completes the task only
        // once, and only when slides video has been negotiated.
        if (_slidesTrackReady.Task.IsCompleted || !SipCodecsInformation.SlidesVideoFormat.HasValue) return;
        _logger.LogInformation("Set slides track ready");
        _slidesTrackReady.TrySetResult(true);
    }

    protected override async Task RequestKeyFrameInternal()
    {
        var rtpSession = _RtpSession;

        if (rtpSession != null && !rtpSession.IsClosed && rtpSession.HasVideo && rtpSession.VideoStream != null)
            try
            {
                // Asks the agent to request a key frame over SIP first. When that returns false,
                // an RTCP picture loss indication is sent on every video stream, addressed from
                // the local SSRC to the remote SSRC.
                var sentSipInfo = await _sipAgent.RequestKeyFrame();

                if (!sentSipInfo)
                {
                    foreach (var videoStream in _RtpSession.VideoStreamList)
                    {
                        var localSsrc = videoStream.LocalTrack.Ssrc;
                        var remoteSsrc = videoStream.RemoteTrack.Ssrc;
                        var pictureLossIndication = new RTCPFeedback(localSsrc, remoteSsrc, PSFBFeedbackTypesEnum.PLI);
                        videoStream.SendRtcpFeedback(pictureLossIndication);
                    }
                }

                _logger.LogDebug("Запрос KeyFrame в IncomingSipCall");
            }
            catch (Exception exception)
            {
                // Failures here are only logged at debug level, so a failed key frame request
                // never propagates.
                _logger.LogDebug(exception, "Возникло исключение при запросе ключевого кадра");
            }
    }

    public override void NotifyScreenSharingStarted()
    {
        if (BfcpSession == null) return;

        // Runs in the background so the caller is not blocked. WaitAsync throws a TimeoutException
        // when the slides track is not ready within one second. The exception is logged as an
        // error and no floor is requested.
        Task.Run(async () =>
        {
            try
            {
                var slidesTrackReady = await _slidesTrackReady.Task.WaitAsync(TimeSpan.FromSeconds(1));

                _logger.LogInformation("bfcp уведомление кодека о запуске шаринга. {slidesTrackReady}",
                                       slidesTrackReady);

                if (slidesTrackReady)
                    _screenShareToSip = BfcpSession.RequestFloor(BfcpPriority.low);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при отправке bfcp уведомления о запуске шаринга на кодек");
            }
        });
    }

    public override void NotifyScreenSharingStopped()
    {
        // Returns without action unless a floor request of ours is outstanding. Clearing the field
        // afterwards makes a repeated stop call a no-op.
        if (BfcpSession == null || _screenShareToSip == null) return;
        _screenShareToSip.Status = BfcpRequestStatus.Released;
        BfcpSession.ReleaseFloor(_screenShareToSip);
        _screenShareToSip = null;
    }

    public override void NotifyScreenSharingPermissionChanged(bool isScreenSharingAllowed)
    {
        if (BfcpSession == null) return;

        // Stores the permission on the BFCP conference. NotifyFloorStatusChanged reads it when a
        // grant arrives.
        BfcpSession.Conference.CanShareScreen = isScreenSharingAllowed;

        if (isScreenSharingAllowed) return;

        // On loss of permission, revokes the floor and then, if a floor request is still recorded,
        // starts a new request in the background.
        BfcpSession.RevokeFloor();
        RestartScreenShareToSip();
    }

    public void RejectCall(RejectCallStatus rejectionCallStatus)
    {
        // Sends the mapped status code and message only when InitCall has run. The channel is
        // disconnected in every case.
        _incomingCall?.Reject(rejectionCallStatus.StatusCode.ToSIPResponseStatusCodesEnum(), rejectionCallStatus.Message);
        InternalDisconnect();
    }

    public async Task<bool> CreateConnection()
    {
        var mediaMultiplex = MediaMultiplex;
        var srtpDisabled = false;

        // RTP is accepted from any source address. Packets from the signalling peer also repin the
        // media destination in OnPacketReceived.
        var acceptRtpFromAny = true;

        // SRTP is chosen when any media section of the offer carries security descriptions;
        // otherwise plain RTP/AVP is used.
        var rtpSecureMediaOption =
            IsUseSrtp() ? RtpSecureMediaOptionEnum.SRTP : RtpSecureMediaOptionEnum.RTP_AVP;


        var session =
            new TalkRTPSession(mediaMultiplex, srtpDisabled, rtpSecureMediaOption, _logger, _localInterface, 0,
                               RtpPortRangeConfiguration.DynamicPortRange, _externalInterface)
            {
                AcceptRtpFromAny = acceptRtpFromAny
            };

        // Assumes codec picking found an audio format in the offer.
        var audioFormat = SipCodecsInformation!.AudioFormat!.Value;
        var audioStreamTrack
            = new MediaStreamTrack(
                audioFormat,
                MediaStreamStatusEnum.SendRecv,
                false)
            {
                MaximumBandwidth = MaxBandwidth
            };

        // The telephone-event format is added as a capability of the audio track so that DTMF is
        // negotiated on that stream.
        if (SipCodecsInformation.RtpEventFormat != null) audioStreamTrack.Capabilities.Add(SipCodecsInformation.RtpEventFormat.Value);

        session.addTrack(audioStreamTrack);

        // Main video is added only for offers that are not audio-only. Slides can only follow main
        // video.
        if (!SipCodecsInformation.IsOnlyAudio)
        {
            var videoFormat = SipCodecsInformation.VideoFormat.Value;

            var videoStreamTrack
                = new MediaStreamTrack(
                    videoFormat.VideoFormat,
                    SDPMediaContentTypeEnum.main,
                    videoFormat.StreamLabel)
                {
                    MaximumBandwidth = MaxBandwidth
                };
            session.addTrack(videoStreamTrack);

            if (SipCodecsInformation.SlidesVideoFormat != null)
            {
                var slidesVideoFormat = SipCodecsInformation.SlidesVideoFormat.Value;

                var slidesVideoStreamTrack
                    = new MediaStreamTrack(
                        slidesVideoFormat.VideoFormat,
                        SDPMediaContentTypeEnum.slides,
                        slidesVideoFormat.StreamLabel);

                slidesVideoStreamTrack.MaximumBandwidth = MaxBandwidth;
                session.addTrack(slidesVideoStreamTrack);
                // An initial offer that already includes slides marks the slides track ready at
                // once, without waiting for a re-INVITE.
                SetSlidesTrackReadyIfExists();
            }
        }

        BfcpSession? bfcpSession = null;

        // The BFCP session receives this call so that it can report floor status changes back to
        // it.
        if (SipCodecsInformation.HasBfcp)
            bfcpSession =
                new BfcpSession(RtpPortRangeConfiguration.DynamicPortRange, SipCodecsInformation.BfcpFormat, this, _logger);

        _mediaSession = new MediaSession(session, bfcpSession, _logger);

        var offerAccepted = await _sipAgent.Answer(_incomingCall, _mediaSession);

        // Media handlers and the agent's key frame handler are attached only after Answer returns.
        _mediaSession.OnTimeout += OnMediaConnectionTimeout;
        session.OnRtpPacketReceivedByIndex += OnPacketReceived;
        session.OnVideoFrameReceivedByIndex += RtpSessionOnVideoFrameReceivedByIndex;
        session.OnRtpClosed += MediaSessionOnMediaClosed;
        session.OnReportReadyToSendByIndex += LogSendRtpReport;
        session.OnReceiveReportByIndex += OnReceiveReport;
        session.OnSsrcChangedByIndex += OnSsrcChanged;

        _sipAgent.OnKeyFrameRequested += SipAgentOnOnKeyFrameRequested;
        _rtpStatisticsLogger = new RtpStatisticsLogger(_logger);
        StartPeriodicRequestKeyFrame();

        // OnConnected fires with the chosen codecs whether or not the answer reported the offer as
        // accepted.
        OnConnected?.Invoke(SipCodecsInformation);
        return offerAccepted;
    }

    public override Task ReinitTrack(int streamIndex, SDPMediaTypesEnum mediaType)
    {
        return Task.CompletedTask;
    }

    public override void SendRtpEvent(byte eventId, int duration)
    {
    }

    public void NotifyFloorStatusChanged(BfcpRequestStatus floorStatus)
    {
        // Granted starts sharing only while the conference allows it. Released stops sharing and
        // then re-requests the floor. Denied only re-requests. Re-requesting happens only when a
        // floor request of ours is recorded.
        switch (floorStatus)
        {
            case BfcpRequestStatus.Granted: // Доступ к полу получен
                if (BfcpSession.Conference.CanShareScreen)
                    RaiseScreenSharingStarted();

                break;
            case BfcpRequestStatus.Released: // Доступ к полу приостановлен (завершен)
                RaiseScreenSharingStopped();
                RestartScreenShareToSip();
                break;
            case BfcpRequestStatus.Denied: // Доступ к полу запрещен
                RestartScreenShareToSip();
                break;
        }
    }

    private bool IsUseSrtp()
    {
        // Requires InitCall to have set _incomingCall. Returns true at the first media section
        // with crypto descriptions.
        if (_incomingCall == null) throw new NullReferenceException(nameof(_incomingCall));

        foreach (var media in _incomingCall.OfferSDP.Media)
        {
            var securityDescriptions = media.SecurityDescriptions;
            if (securityDescriptions.Any())
            {
                _logger.LogInformation("В SDP содержится SRTP");
                return true;
            }
        }

        return false;
    }

    private void RestartScreenShareToSip()
    {
        // The old request stays in the field until NotifyScreenSharingStarted stores the new one.
        if (_screenShareToSip != null) Task.Run(NotifyScreenSharingStarted);
    }

    private async Task SipAgentOnOnKeyFrameRequested()
    {
        await InternalKeyFrameRequested(true);
    }

    private void SipAgent_OnCallHangup(SIPDialogue sipDialog)
    {
        SipAgent_OnHangup();
    }

    private void SipAgent_OnServerCallCancelled(ISIPServerUserAgent uas)
    {
        SipAgent_OnHangup();
    }

    private void SipAgent_OnHangup()
    {
        // Both the dialog hangup and the cancellation of the server call end up here.
        IsConnected = false;
        OnHangup?.Invoke();
    }

    private void MediaSessionOnMediaClosed(string reason)
    {
        RaiseDisconnectedEvent();
    }

    private void AdjustRemoteAddress(IPAddress remoteAddress)
    {
        _mediaSession.SetGlobalDestination(remoteAddress);
    }

    protected override void OnPacketReceived(int index,
                                             IPEndPoint remoteEndPoint,
                                             SDPMediaTypesEnum mediaTypes,
                                             RTPPacket packet
    )
    {
        // When a packet's source address matches the signalling peer's address, the media
        // session's destination is set to that address.
        if (remoteEndPoint.Address.Equals(RemoteIpAddress))
            AdjustRemoteAddress(remoteEndPoint.Address);
        base.OnPacketReceived(index, remoteEndPoint, mediaTypes, packet);
    }

    protected override Task<bool> EnsureConnected()
    {
        // Reports false when disposed or before CreateConnection. A media session that has closed
        // also disconnects the channel.
        if (_isDisposed == 1 || _mediaSession == null)
            return Task.FromResult(false);

        if (_mediaSession.IsClosed)
        {
            IsConnected = false;
            InternalDisconnect();
            return Task.FromResult(false);
        }

        return Task.FromResult(true);
    }

    private readonly TalkSIPUserAgent _sipAgent;
    private readonly SIPRequest _sipRequest;
    private readonly IPAddress? _localInterface;
    private readonly IPAddress? _externalInterface;
    /// <summary>
    /// Completed with true once a slides track exists. It is never reset, so later re-INVITEs do
    /// not block sharing.
    /// </summary>
    private readonly TaskCompletionSource<bool> _slidesTrackReady = new();

    /// <summary>
    /// Set by InitCall. It is null until then and still null if InitCall fails.
    /// </summary>
    private SIPServerUserAgent? _incomingCall;
    private MediaSession? _mediaSession;
    /// <summary>
    /// The outstanding BFCP floor request of ours, or null when none is recorded.
    /// </summary>
    private FloorRequest? _screenShareToSip;
}
