/*
 * Places an outgoing SIP call to a PBX and exposes it as a Talk channel. It can register with a
 * registrar on a new UDP transport, then builds an audio-only RTP session offering Opus, G722,
 * PCMU and PCMA plus telephone-event, and hands the transport to a SIPUserAgent that sends the
 * INVITE. StartTryingConnection and CreateConnection share this setup: the first reports busy,
 * failure and ringing through events and returns a status tuple, while the second returns a bool
 * and throws SipCallRejectedException on 486. Agent callbacks then set IsConnected, the codec
 * information and the remote address, and raise this class's own events. Dispose detaches the
 * handlers, ends the call, unregisters and disposes the media.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SIPSorcery.net.BFCP;
using SIPSorcery.Net;
using SIPSorcery.SIP;
using SIPSorcery.SIP.App;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.Common.Logs;
using TelnoVik.Talk.Common.Logs.Log;
using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Common.WebRtc.Logs;
using TelnoVik.Talk.Sip.Common.Codecs;
using TelnoVik.Talk.Sip.Common.Exceptions;
using TelnoVik.Talk.Sip.Common.Extensions;
using TelnoVik.Talk.Sip.Common.Fork;
using TelnoVik.Talk.Sip.Common.Telemetry;

namespace TelnoVik.Talk.Sip.Common.Sip
{
       public class OutgoingSipCall : ChannelBase, IOutgoingSipCall
    {
        /// <summary>
        /// Added to the audio track's extra media attributes, so the offered SDP carries a 20 ms
        /// packetisation time.
        /// </summary>
        private const string ExtraPTimeAttributeName = "a=ptime:20";
        /// <summary>
        /// Created by either connect method and null before that, which is why members reach it
        /// through ?. and IsCallActive falls back to false.
        /// </summary>
        private SIPUserAgent? _userAgent;
    /// <summary>
    /// Set only when a Registrar is configured; Dispose stops it with unregister.
    /// </summary>
    private SIPRegistrationUserAgent? _registrationAgent;
        /// <summary>
        /// Passed to TryingResponse as its ring timeout and also given to the registration agent's
        /// constructor.
        /// </summary>
        private const int RingTimeoutSeconds = 60;
        /// <summary>
        /// Applied as MaximumBandwidth on every audio track this class creates.
        /// </summary>
        private const int MaximumBandwidth = 1800000;
        /// <summary>
        /// Built by a connect method; it also backs _RtpSession, so base class RTP features see
        /// null until then.
        /// </summary>
        private MediaSession? _mediaSession;
        private readonly PbxConnectionSettings _pbxSettings;
        /// <summary>
        /// Guards the connect methods and makes Dispose run once; EnsureConnected checks the base
        /// _isDisposed instead.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// List order is the offer order, with Opus first on payload type 111 at 48 kHz and two
        /// channels; each connect method passes this same list instance to its track.
        /// </summary>
        private readonly List<AudioFormat> _localAudioFormats =
        [
            new AudioFormat(AudioCodecsEnum.OPUS, 111, 48000, 2),
            new(SDPWellKnownMediaFormatsEnum.G722),
            new(SDPWellKnownMediaFormatsEnum.PCMU),
            new(SDPWellKnownMediaFormatsEnum.PCMA),
        ];
        /// <summary>
        /// DisplayName becomes the From display name, and Number can replace the From user part
        /// when EnableSetNumberFrom is on.
        /// </summary>
        private readonly SipContact _fromSipContract;

        /// <summary>
        /// Set from the ringing SDP or from the answer; until one arrives it holds the type's
        /// default.
        /// </summary>
        public SipCodecsInformation SipCodecsInformation { get; private set; }
        public string CallId { get; }
        public string SipNumber { get; }
        public string PinCode { get; }
        public string? Contact => _fromSipContract.DisplayName;

        public string FromNumber => _fromSipContract.Number;
        /// <summary>
        /// Set from the signalling endpoint of the answer; OnPacketReceived compares each RTP
        /// source address with it.
        /// </summary>
        public IPAddress? RemoteIpAddress { get; private set; }
        public IPEndPoint? IpEndPoint => null;


        /// <summary>
        /// OnHangup and OnConnected are declared with new, so they hide the base class events. A
        /// subscriber that holds this object through a ChannelBase reference attaches to the base
        /// events, and these handlers never raise those.
        /// </summary>
        public new event Hangup? OnHangup;
        public new event Connected? OnConnected;
        /// <summary>
        /// Raised only on the StartTryingConnection path, and only for a 486 Busy Here response.
        /// </summary>
        public event Action? OnRejected;
        /// <summary>
        /// Raised for every other failure on the StartTryingConnection path, with the agent's error
        /// message, including failures with no response.
        /// </summary>
        public event Action<string?>? OnRingingFailed;
        /// <summary>
        /// Raised only when a ringing response has an SDP body that parses.
        /// </summary>
        public event Connected? OnRinging;

        public bool IsCallActive => _userAgent?.IsCallActive ?? false;
        public bool EnableEarlyMedia => _pbxSettings.EnableEarlyMedia;

        /// <summary>
        /// Returns the base class value unchanged.
        /// </summary>
        public new bool HasReceivedRtpReports => base.HasReceivedRtpReports;

        public Dictionary<string, object> Attributes { get; }

        /// <summary>
        /// The base class reads the RTP session through this override, so it is null until a
        /// connect method builds the media session.
        /// </summary>
        protected override RTPSession? _RtpSession => _mediaSession?.RtpSession;

        public OutgoingSipCall(
            string callId,
            SipContact fromSipContract,
            string sipNumber,
            PbxConnectionSettings pbxSettings,
            ISipCallsTelemetryService telemetryService,
            ILogger logger,
            Dictionary<string, object>? attributes = null)
            : base(logger.WithContext(new Dictionary<string, object> { ["connectionType"] = "sip" }))
        {
            // The contact is stored before validation, but a failed check still aborts
            // construction.
            _fromSipContract = fromSipContract;
            // Domain and ServerAddress build the request URI and the remote endpoint, so a null or
            // empty value fails here instead of at call time.
            ArgumentException.ThrowIfNullOrEmpty(pbxSettings.Domain, nameof(pbxSettings.Domain));
            ArgumentException.ThrowIfNullOrEmpty(pbxSettings.ServerAddress, nameof(pbxSettings.ServerAddress));
            CallId = callId;
            SipNumber = sipNumber;
            _pbxSettings = pbxSettings;
            Attributes = attributes ?? [];
            this.AddInitDurationTelemetrySending(telemetryService, new SipCallTelemetryContext(false));
        }

        /// <summary>
        /// Creates the UDP channel and, when configured, registers on that same transport, so the
        /// registration and the call use the same transport. On any exception the transport is
        /// disposed and the exception rethrown; otherwise the caller owns it, even when registered
        /// is false.
        /// </summary>
        private async Task<(SIPTransport transport, bool registered)> InitializeTransportAsync(CancellationToken cancellationToken = default)
        {
            // An unset OutgoingPort becomes 0.
            var outgoingPort = _pbxSettings.OutgoingPort ?? 0;
            var transport = new SIPTransport();
            try
            {
                transport.AddSIPUDPChannel(outgoingPort);

                var registered = await RegisterIfNeededAsync(transport, cancellationToken);
                return (transport, registered);
            }
            catch
            {
                transport.Dispose();
                throw;
            }
        }


        /// <summary>
        /// StatusCode is the SIP response code when a response exists, 0 when registration failed
        /// or no response came, and 500 for any exception. A busy callee, for example, gives
        /// (false, the agent's message, 486) and raises OnRejected.
        /// </summary>
        public async Task<(bool Started, string? Error, int StatusCode)> StartTryingConnection()
        {
            // Declared outside the try so the finally can dispose it if setup stops before the
            // user agent takes it.
            SIPTransport? transport = null;
            // Runs before the try, so a disposed object throws instead of returning a failure
            // tuple.
            ObjectDisposedException.ThrowIf(_disposed, this);
            try
            {
                (transport, var registered) = await InitializeTransportAsync();
                // Returning here leaves transport non-null, so the finally disposes it.
                if (!registered)
                {
                    _logger.LogWarning("SIP registration failed, call cannot proceed");
                    return (false, "Registration failed", 0);
                }

                // SipNumber and Domain form the request URI sip:number@domain.
                var callTargetUri = $"sip:{SipNumber}@{_pbxSettings.Domain}";
                var remoteEp = await SipEndpointParser.GetSipEndPoint(_pbxSettings.ServerAddress!, _pbxSettings.DisableTcp);
                // SRTP uses Preset only when it is not disabled and the resolved endpoint uses
                // TLS; UDP and TCP endpoints always get Off.
                var protocol = _pbxSettings.DisableSRTP
                                   ? RtpSecureMediaOptionEnum.Off
                                   : remoteEp.Protocol == SIPProtocolsEnum.tls
                                       ? RtpSecureMediaOptionEnum.Preset
                                       : RtpSecureMediaOptionEnum.Off;
                var talkRTPSession = new TalkRTPSession(false, false, protocol, _logger, null, 0, RtpPortRangeConfiguration.DynamicPortRange, null);
                // This accepts RTP from any source address. OnPacketReceived then redirects
                // outgoing media to the address that sent it, when that is the exchange's
                // signalling address.
                talkRTPSession.AcceptRtpFromAny = true;
                var mediaStreamTrack = new MediaStreamTrack(_localAudioFormats, MediaStreamStatusEnum.SendRecv)
                {
                    MaximumBandwidth = MaximumBandwidth
                };
                // Advertises payload 101 telephone-event at 8000 Hz for events 0-15, so the remote
                // side can send DTMF, which reaches RaiseRtpEventReceived through the agent's
                // OnDtmfTone.
                mediaStreamTrack.ExtraMediaAttributes.Add(ExtraPTimeAttributeName);
                mediaStreamTrack.Capabilities.Add(new SDPAudioVideoMediaFormat(SDPMediaTypesEnum.audio, 101, "telephone-event", 8000, 1, "0-15"));
                talkRTPSession.addTrack(mediaStreamTrack);

                _mediaSession = new MediaSession(talkRTPSession, logger: _logger);
                // A media timeout goes to OnMediaConnectionTimeout.
                _mediaSession.OnTimeout += OnMediaConnectionTimeout;

                // All RTP handlers are attached before the INVITE goes out, so the first media
                // packets already reach them.
                talkRTPSession.OnRtpPacketReceivedByIndex += OnPacketReceived;
                talkRTPSession.OnVideoFrameReceivedByIndex += RtpSessionOnVideoFrameReceivedByIndex;
                talkRTPSession.OnRtpClosed += MediaSessionOnMediaClosed;
                talkRTPSession.OnReportReadyToSendByIndex += LogSendRtpReport;
                talkRTPSession.OnReceiveReportByIndex += OnReceiveReport;
                talkRTPSession.OnSsrcChangedByIndex += OnSsrcChanged;

                _userAgent = new SIPUserAgent(transport, remoteEp, true);
                // Transport ownership transferred to user agent; prevent double-dispose.
                transport = null;
                _userAgent.OnCallHungup += SipAgent_OnCallHangup;
                _userAgent.OnDtmfTone += RaiseRtpEventReceived;
                _userAgent.ClientCallAnswered += SipAgent_ClientCallAnswered;
                _userAgent.ClientCallFailed += TryingClientCallFailed;
                _userAgent.ClientCallRinging += UserAgentOnClientCallRinging;

                // Empty credentials become null, so BuildCallDescriptor substitutes Anonymous for
                // the user.
                var username = string.IsNullOrEmpty(_pbxSettings.Username) ? null : _pbxSettings.Username;
                var password = string.IsNullOrEmpty(_pbxSettings.Password) ? null : _pbxSettings.Password;

                var callDescriptor = BuildCallDescriptor(callTargetUri, username, password, _fromSipContract, _pbxSettings.EnableSetNumberFrom, _pbxSettings.FromDomain);
                // Its result supplies success, errorMessage and sipResponse.
                var session = await _userAgent.TryingResponse(callDescriptor, _mediaSession, RingTimeoutSeconds, 20);
                if (session.success)
                {
                    // The statistics logger exists only after a successful start.
                    _rtpStatisticsLogger = new RtpStatisticsLogger(_logger);
                }
                else
                {
                    _logger.LogInformation("Не прошел исходящий звонок {errorMessage},status: {status}, shortDescription: {shortDescription} ", session.errorMessage, session.sipResponse?.Status, session.sipResponse?.ShortDescription);
                }

                // The nullable cast lets a missing response fall through to 0.
                return (session.success, session.errorMessage, (int?)session.sipResponse?.StatusCode ?? 0);
            }
            catch (Exception exception)
            {
                // Any exception, whatever SIP traffic came before it, is reported as status 500.
                _logger.LogError(exception, "Ошибка при исходящем сип звонке");
                return (false, "Unknown error", 500);
            }
            finally
            {
                // Non-null only when registration failed or setup threw before the user agent took
                // ownership.
                transport?.Dispose();
            }
        }

        /// <summary>
        /// Wired only by StartTryingConnection. A null response, or any status other than 486, goes
        /// to OnRingingFailed.
        /// </summary>
        private void TryingClientCallFailed(ISIPClientUserAgent uac, string errormessage, SIPResponse sipresponse)
        {
            if (sipresponse is not null && sipresponse.Status == SIPResponseStatusCodesEnum.BusyHere)
            {
                OnRejected?.Invoke();
            }
            else
            {
                OnRingingFailed?.Invoke(errormessage);
            }
        }

        /// <summary>
        /// Wired only by StartTryingConnection. A ringing response without a body raises nothing,
        /// and a parse failure is logged without raising OnRinging.
        /// </summary>
        private void UserAgentOnClientCallRinging(ISIPClientUserAgent uac, SIPResponse sipResponse)
        {
            // Ringing may arrive with SDP for early media; parse and apply codec info.
            if (!string.IsNullOrEmpty(sipResponse.Body))
            {
                try
                {
                    var sdp = SDP.ParseSDPDescription(sipResponse.Body);
                    if (sdp is not null)
                    {
                        SipCodecsInformation = CodecPicker.PickCodecForCall(sdp);
                        OnRinging?.Invoke(SipCodecsInformation);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, "Failed to parse SDP from ringing response");
                }
            }
        }

        /// <summary>
        /// Differs from StartTryingConnection: it awaits GetCallResponse, does not handle ringing,
        /// and its failure handler only logs. It returns true on success and false on any other
        /// failure, except 486, which throws.
        /// </summary>
        public async Task<bool> CreateConnection()
        {
            SIPTransport? transport = null;
            ObjectDisposedException.ThrowIf(_disposed, this);
            try
            {
                (transport, var registered) = await InitializeTransportAsync();
                if (!registered)
                {
                    _logger.LogWarning("SIP registration failed, call cannot proceed");
                    return false;
                }

                var callTargetUri = $"sip:{SipNumber}@{_pbxSettings.Domain}";
                var remoteEp = await SipEndpointParser.GetSipEndPoint(_pbxSettings.ServerAddress!, _pbxSettings.DisableTcp);
                var protocol = _pbxSettings.DisableSRTP
                                   ? RtpSecureMediaOptionEnum.Off
                                   : remoteEp.Protocol == SIPProtocolsEnum.tls
                                       ? RtpSecureMediaOptionEnum.Preset
                                       : RtpSecureMediaOptionEnum.Off;
                var talkRTPSession = new TalkRTPSession(false, false, protocol, _logger, null, 0, RtpPortRangeConfiguration.DynamicPortRange, null);
                talkRTPSession.AcceptRtpFromAny = true;
                var mediaStreamTrack = new MediaStreamTrack(_localAudioFormats, MediaStreamStatusEnum.SendRecv)
                {
                    MaximumBandwidth = MaximumBandwidth
                };
                mediaStreamTrack.ExtraMediaAttributes.Add(ExtraPTimeAttributeName);
                mediaStreamTrack.Capabilities.Add(new SDPAudioVideoMediaFormat(SDPMediaTypesEnum.audio, 101, "telephone-event", 8000, 1, "0-15"));
                talkRTPSession.addTrack(mediaStreamTrack);

                _mediaSession = new MediaSession(talkRTPSession, logger: _logger);
                _mediaSession.OnTimeout += OnMediaConnectionTimeout;

                talkRTPSession.OnRtpPacketReceivedByIndex += OnPacketReceived;
                talkRTPSession.OnVideoFrameReceivedByIndex += RtpSessionOnVideoFrameReceivedByIndex;
                talkRTPSession.OnRtpClosed += MediaSessionOnMediaClosed;
                talkRTPSession.OnReportReadyToSendByIndex += LogSendRtpReport;
                talkRTPSession.OnReceiveReportByIndex += OnReceiveReport;
                talkRTPSession.OnSsrcChangedByIndex += OnSsrcChanged;

                _userAgent = new SIPUserAgent(transport, remoteEp, true);
                // Transport ownership transferred to user agent; prevent double-dispose.
                transport = null;
                _userAgent.OnCallHungup += SipAgent_OnCallHangup;
                _userAgent.OnDtmfTone += RaiseRtpEventReceived;
                _userAgent.ClientCallAnswered += SipAgent_ClientCallAnswered;
                _userAgent.ClientCallFailed += SipAgent_OnClientCallFailed;

                var username = string.IsNullOrEmpty(_pbxSettings.Username) ? null : _pbxSettings.Username;
                var password = string.IsNullOrEmpty(_pbxSettings.Password) ? null : _pbxSettings.Password;

                var callDescriptor = BuildCallDescriptor(callTargetUri, username, password, _fromSipContract, _pbxSettings.EnableSetNumberFrom, _pbxSettings.FromDomain);
                var session = await _userAgent.GetCallResponse(callDescriptor, _mediaSession, 0);
                if (session.success)
                {
                    _rtpStatisticsLogger = new RtpStatisticsLogger(_logger);
                }
                else
                {
                    _logger.LogInformation("Не прошел исходящий звонок {errorMessage},status: {status}, shortDescription: {shortDescription} ", session.errorMessage, session.sipResponse?.Status, session.sipResponse?.ShortDescription);
                }
                // A 486 is thrown as SipCallRejectedException; the dedicated catch below rethrows
                // it, so the general catch does not turn it into false.
                if (!session.success && session.sipResponse?.Status == SIPResponseStatusCodesEnum.BusyHere)
                {
                    throw new SipCallRejectedException(session.sipResponse?.ShortDescription, session.sipResponse);
                }

                return session.success;
            }
            catch (SipCallRejectedException)
            {
                throw;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Ошибка при исходящем сип звонке");
                return false;
            }
            finally
            {
                transport?.Dispose();
            }
        }

        /// <summary>
        /// Обрабатываем завершение звонка, которое произошло:
        ///  - по инициативе удаленного конечного пользователя: abonent положил трубку, отключил клиента, или отменил вызов;
        ///  - по инициативе нашего клиента;
        ///  - по причине потери связи в разговорной сессии
        /// </summary>
        /// <param name="sipDialog">Объект сип диалога для этого вызова</param>
        private void SipAgent_OnCallHangup(SIPDialogue sipDialog)
        {
            // Cleared before OnHangup, so subscribers already see the call as disconnected.
            IsConnected = false;
            OnHangup?.Invoke();
        }

        /// <summary>
        /// Raises no event, so the CreateConnection caller learns of the failure from its return
        /// value.
        /// </summary>
        private void SipAgent_OnClientCallFailed(ISIPClientUserAgent uac, string errormessage, SIPResponse? sipresponse)
        {
            _logger.LogWarning("Не удолось совершить исходящий вызов: {errormessage} {shortDescription} {status}", errormessage, sipresponse?.ShortDescription, sipresponse?.Status);
            IsConnected = false;
        }

        private void SipAgent_ClientCallAnswered(ISIPClientUserAgent uac, SIPResponse sipResponse)
        {
            // Early media already provided the negotiated SDP/codecs; the final 200 OK on an
            // existing dialog typically carries an empty SDP body.
            var sdp = string.IsNullOrWhiteSpace(sipResponse.Body) ? null : SDP.ParseSDPDescription(sipResponse.Body);
            if (sdp is null)
            {
                _logger.LogInformation(
                    "Response {shortDescription} for {uri} arrived without SDP update after early media.",
                    sipResponse.ShortDescription,
                    uac.CallDescriptor?.Uri);
            }

            // PickCodecForCall runs even when sdp is null here.
            SipCodecsInformation = CodecPicker.PickCodecForCall(sdp);
            // Taken from the signalling endpoint that sent the answer, not from SDP; RTP from that
            // address later moves the media destination.
            RemoteIpAddress = sipResponse.RemoteSIPEndPoint.Address;
            // Set before OnConnected, so handlers see the connected state.
            IsConnected = true;
            OnConnected?.Invoke(SipCodecsInformation);
        }

        // An outgoing call is set up by StartTryingConnection or CreateConnection, so there is no
        // incoming INVITE to take or answer; rejecting it ends the call.
        public Task InitCall() => Task.CompletedTask;

        public Task AcceptCall() => Task.CompletedTask;

        /// <summary>
        /// Cancel and Close are skipped when no agent exists, but InternalDisconnect always runs.
        /// </summary>
        public void RejectCall(RejectCallStatus rejectionCallStatus)
        {
            _userAgent?.Cancel();
            _userAgent?.Close();
            InternalDisconnect();
        }

        protected override Task RequestKeyFrameInternal()
        {
            // OutgoingSipCall uses MediaSession and RequestKeyFrame is not supported there
            // Return without requesting keyframe
            return Task.CompletedTask;
        }

        public override void NotifyScreenSharingStarted()
        {
            // SIP does not support screen sharing
        }

        public override void NotifyScreenSharingStopped()
        {
            // SIP does not support screen sharing
        }

        public override void NotifyScreenSharingPermissionChanged(bool isScreenSharingAllowed)
        {
            // SIP does not support screen sharing
        }

        protected override Task<bool> EnsureConnected()
        {
            // OutgoingSipCall uses MediaSession instead of PeerConnection
            // Return based on media session state if available
            if (_isDisposed == 1 || _mediaSession is null)
                return Task.FromResult(false);

            // For SIP calls, consider connected if media session exists and is not closed
            if (_mediaSession.IsClosed)
            {
                // This state check also disconnects as a side effect once the media session has
                // closed.
                IsConnected = false;
                InternalDisconnect();
                return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }

        protected override void OnPacketReceived(int index, IPEndPoint remoteEndPoint, SDPMediaTypesEnum mediaTypes, RTPPacket packet)
        {
            // The destination is updated before the packet is handed on, so any reply is sent to
            // the address the packet came from, when that is the exchange's signalling address:
            // a packet from any other host leaves the destination as it is.
            if (remoteEndPoint.Address.Equals(RemoteIpAddress))
                AdjustRemoteAddress(remoteEndPoint.Address);
            // The base handler always runs, whether or not the destination changed.
            base.OnPacketReceived(index, remoteEndPoint, mediaTypes, packet);
        }

        /// <summary>
        /// Ставит корректный адрес для ответа
        /// </summary>
        private void AdjustRemoteAddress(IPAddress remoteAddress)
        {
            // We match on the remote audio and video sockets that have received data on. For more
            // robust NAT traversal RTP and RTCP packets should be sent back to the socket that received one from
            // the same remote end point.
            _mediaSession?.SetGlobalDestination(remoteAddress);
        }

        /// <summary>
        /// The single audio track needs no rebuild, so this completes at once.
        /// </summary>
        public override Task ReinitTrack(int streamIndex, SDPMediaTypesEnum mediaType)
        {
            return Task.CompletedTask;
        }

        public override void SendRtpEvent(byte eventId, int duration)
        {
            // SIP does not support sending RTP events, only receiving them
        }

        /// <summary>
        /// Replaces _logger with a wrapper that adds sessionId. Objects that were given the logger
        /// earlier, such as the RTP session, media session and statistics logger, keep the logger
        /// they received.
        /// </summary>
        public void SetSessionIdContext(string sessionId)
        {
            _logger = _logger.WithContext(new Dictionary<string, object> { ["sessionId"] = sessionId });
        }

        #region Обработка внутренних событий

        /// <summary>
        /// Raises the disconnected event whatever the reason text says.
        /// </summary>
        private void MediaSessionOnMediaClosed(string reason)
        {
            RaiseDisconnectedEvent();
        }


        #endregion

        /// <summary>
        /// Handlers are removed before Cancel and Close, so anything those calls raise does not
        /// reach this object. Both failure handlers are removed because either connect method may
        /// have attached one, and removing a delegate that was never added does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;

            if (_userAgent is not null)
            {
                _userAgent.OnCallHungup -= SipAgent_OnCallHangup;
                _userAgent.OnDtmfTone -= RaiseRtpEventReceived;
                _userAgent.ClientCallAnswered -= SipAgent_ClientCallAnswered;
                _userAgent.ClientCallFailed -= TryingClientCallFailed;
                _userAgent.ClientCallFailed -= SipAgent_OnClientCallFailed;
                _userAgent.ClientCallRinging -= UserAgentOnClientCallRinging;

                _userAgent.Cancel();
                _userAgent.Close();
                _userAgent.Dispose();
            }

            // Unregisters from the registrar before stopping, when a registration agent exists.
            _registrationAgent?.Stop(unregister: true);

            // Disposed after the agent, then the base class disposes its own state.
            _mediaSession?.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// IdentityUser and AuthUsername receive the same value from CreateRegistrationSettings.
        /// </summary>
        internal sealed record RegistrationSettings(string IdentityUser, string? Password, string AuthUsername, string Registrar, string? OutboundProxy, SIPURI SipAccountAor, SIPURI ContactUri);

        /// <summary>
        /// Throws ArgumentException for an unparsable URI. The user defaults to Anonymous and
        /// fromDomain defaults to the call URI host. For example, with EnableSetNumberFrom on,
        /// contact Number 200 and user ext, the From user is 200; with it off, the From user is
        /// ext.
        /// </summary>
        private SIPCallDescriptor BuildCallDescriptor(string sipUri, string? username, string? password, SipContact sipContact, bool enableSetNumberFrom, string? fromDomain)
        {
            if (!SIPURI.TryParse(sipUri, out var callUri))
            {
                throw new ArgumentException("Не валидный SIP URI.");
            }

            username ??= "Anonymous";
            fromDomain ??= callUri.Host;

            var username2Set = enableSetNumberFrom && !string.IsNullOrEmpty(sipContact.Number) ? sipContact.Number : username;
            var fromHeader = new SIPURI(username2Set, fromDomain, null, callUri.Scheme, callUri.Protocol).ToParameterlessString();

            // The proxy gets a sip: prefix when it lacks a scheme, or becomes null when blank.
            var outboundProxy = NormalizeSipTarget(_pbxSettings.SipOutboundProxy);
            // An empty AuthName becomes null.
            var authname = string.IsNullOrEmpty(_pbxSettings.AuthName) ? null : _pbxSettings.AuthName;

            var callDescriptor = new SIPCallDescriptor(
                username,
                password,
                callUri.ToString(),
                fromHeader,
                callUri.CanonicalAddress,
                outboundProxy,
                null,
                authname,
                SIPCallDirection.Out,
                SDP.SDP_MIME_CONTENT_TYPE,
                null,
                null);

            // The display name is set only when non-empty.
            if (!string.IsNullOrEmpty(sipContact.DisplayName))
            {
                callDescriptor.FromDisplayName = sipContact.DisplayName;
            }
            return callDescriptor;
        }

        /// <summary>
        /// Without a Registrar it returns true at once, so the call goes ahead unregistered.
        /// Otherwise the agent's events decide the result, with a 30 second limit.
        /// </summary>
        private async Task<bool> RegisterIfNeededAsync(SIPTransport transport, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(_pbxSettings.Registrar))
            {
                return true;
            }

            var settings = CreateRegistrationSettings(_pbxSettings);

            // The outbound proxy is resolved with the same parser and TCP setting as the server
            // address.
            var outboundProxy = string.IsNullOrEmpty(settings.OutboundProxy) ? null : await SipEndpointParser.GetSipEndPoint(settings.OutboundProxy, _pbxSettings.DisableTcp);

            _registrationAgent = new SIPRegistrationUserAgent(
                transport,
                outboundProxy,
                settings.SipAccountAor,
                settings.AuthUsername,
                settings.Password,
                null,
                settings.Registrar,
                settings.ContactUri,
                3600,
                null,
                RingTimeoutSeconds,
                300,
                3,
                true);

            // Every handler uses TrySetResult, so the first event decides the result and later
            // events are ignored instead of throwing.
            var registrationCompleted = new TaskCompletionSource<bool>();
            _registrationAgent.RegistrationSuccessful += (uri, response) =>
            {
                registrationCompleted.TrySetResult(true);
            };

            _registrationAgent.RegistrationFailed += (uri, response, error) =>
            {
                registrationCompleted.TrySetResult(false);
            };

            _registrationAgent.RegistrationTemporaryFailure += (uri, response, error) =>
            {
                registrationCompleted.TrySetResult(false);
            };

            _registrationAgent.RegistrationRemoved += (uri, response) =>
            {
                registrationCompleted.TrySetResult(false);
            };

            _registrationAgent.Start();

            // If cancellationToken fires, the delay task completes as cancelled, WhenAny returns
            // it, and the method reports a timeout and returns false.
            var timeoutTask = Task.Delay(TimeSpan.FromSeconds(30), cancellationToken);
            // After a timeout the agent is not stopped here; it stays in _registrationAgent until
            // Dispose.
            if (await Task.WhenAny(registrationCompleted.Task, timeoutTask) == timeoutTask)
            {
                _logger.LogWarning("Registration timeout");
                return false;
            }

            // The task has already completed, so this only reads its result.
            var registered = await registrationCompleted.Task;
            return registered;
        }

        /// <summary>
        /// AuthName takes precedence over Username, and Anonymous is used when both are blank;
        /// whitespace-only values count as blank. Throws ArgumentException when Registrar is blank.
        /// </summary>
        internal static RegistrationSettings CreateRegistrationSettings(PbxConnectionSettings pbxSettings)
        {
            var username = string.IsNullOrWhiteSpace(pbxSettings.AuthName)
                ? string.IsNullOrWhiteSpace(pbxSettings.Username) ? "Anonymous" : pbxSettings.Username
                : pbxSettings.AuthName;

            var registrar = NormalizeSipTarget(pbxSettings.Registrar) ?? throw new ArgumentException("Registrar is required for registration.", nameof(pbxSettings));

            // The address of record comes from the normalised registrar, with its user replaced by
            // the chosen username.
            var sipAccountAor = SIPURI.ParseSIPURIRelaxed(registrar);
            sipAccountAor.User = username;

            // The contact uses IPAddress.Any and port 0 with the registrar's scheme.
            var contactUri = new SIPURI(sipAccountAor.Scheme, IPAddress.Any, 0)
            {
                User = username
            };

            return new RegistrationSettings(
                username,
                string.IsNullOrEmpty(pbxSettings.Password) ? null : pbxSettings.Password,
                username,
                registrar,
                NormalizeSipTarget(pbxSettings.SipOutboundProxy),
                sipAccountAor,
                contactUri);
        }

        /// <summary>
        /// Null or whitespace gives null. The prefix check ignores case, so SIPS:host is kept as
        /// is, while host:5060 becomes sip:host:5060.
        /// </summary>
        internal static string? NormalizeSipTarget(string? value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            return value.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) || value.StartsWith("sips:", StringComparison.OrdinalIgnoreCase)
                ? value
                : "sip:" + value;
        }
    }
}
