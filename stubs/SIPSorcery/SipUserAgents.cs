// Stand-in for SIPSorcery (SIPSorcery.SIP / SIPSorcery.SIP.App user agents of the fork the parts use; not served by NuGet).
// Enough of RFC 3261 for a call over a real transport: INVITE -> 100/180/200 -> ACK -> BYE in both
// directions, CANCEL, in-dialog re-INVITE, digest authentication (RFC 2617, MD5) and REGISTER.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using SIPSorcery.Net;
using SIPSorcery.SIP.App;

namespace SIPSorcery.SIP
{
    public class SIPTransaction
    {
        public SIPTransaction(SIPRequest request)
        {
            TransactionRequest = request;
        }

        public SIPRequest TransactionRequest { get; }
        /// <summary>
        /// Gives the top Via branch as it stands, whereas SIPSorcery derives a transaction id from
        /// the branch together with the request method, so ids from this stub do not match the
        /// library's.
        /// </summary>
        public string TransactionId => TransactionRequest.Header.Vias.TopViaHeader?.Branch;
    }

    /// <summary>Server INVITE transaction; CancelCall ends it with 487 Request Terminated.</summary>
    public class UASInviteTransaction : SIPTransaction
    {
        private readonly SIPServerUserAgent _uas;

        internal UASInviteTransaction(SIPRequest request, SIPServerUserAgent uas) : base(request)
        {
            _uas = uas;
        }

        public void CancelCall() => _uas.Terminate();
    }

    public class SIPDialogue
    {
        public string CallId { get; set; }
        public string LocalTag { get; set; }
        public string RemoteTag { get; set; }
        public SIPUserField LocalUserField { get; set; }
        public SIPUserField RemoteUserField { get; set; }
        public SIPURI RemoteTarget { get; set; }
        public int CSeq { get; set; }
        public int RemoteCSeq { get; set; }
        public SIPCallDirection Direction { get; set; }
        public SIPEndPoint RemoteSIPEndPoint { get; set; }

        /// <summary>Builds a request within the dialogue (RFC 3261 12.2.1.1); Via host is filled in by the transport.</summary>
        public SIPRequest GetInDialogRequest(SIPMethodsEnum method, string body = null)
        {
            CSeq++;
            var request = new SIPRequest(method, RemoteTarget.CopyOf());
            var from = new SIPFromHeader(LocalUserField.Name, LocalUserField.URI, LocalTag);
            var to = new SIPToHeader(RemoteUserField.Name, RemoteUserField.URI, RemoteTag);
            request.Header = new SIPHeader(from, to, CSeq, CallId) { CSeqMethod = method };
            request.Header.Vias.PushViaHeader(new SIPViaHeader(new SIPEndPoint(RemoteSIPEndPoint?.Protocol ?? SIPProtocolsEnum.udp, new IPEndPoint(IPAddress.Any, 0)), CallProperties.CreateBranchId()));
            request.Header.UserAgent = SIPConstants.SipUserAgentVersionString;
            request.Body = body;
            return request;
        }
    }

    public class SIPCallDescriptor
    {
        /// <summary>
        /// In this stub, customHeaders and mangleIPAddress are ignored and no property keeps them,
        /// whereas SIPSorcery's descriptor stores both; headers passed here therefore never reach
        /// the INVITE that PlaceCall builds.
        /// </summary>
        public SIPCallDescriptor(string username, string password, string uri, string from, string to, string routeSet,
                                 string customHeaders, string authUsername, SIPCallDirection callDirection, string contentType,
                                 string content, IPAddress mangleIPAddress)
        {
            Username = username;
            Password = password;
            Uri = uri;
            From = from;
            To = to;
            RouteSet = routeSet;
            AuthUsername = authUsername;
            CallDirection = callDirection;
            ContentType = contentType;
            Content = content;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public string Uri { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string RouteSet { get; set; }
        public string AuthUsername { get; set; }
        public SIPCallDirection CallDirection { get; set; }
        public string ContentType { get; set; }
        public string Content { get; set; }
        public string FromDisplayName { get; set; }
    }

    internal static class DigestAuth
    {
        private static string Md5(string text) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

        private static string Param(string header, string name)
        {
            var index = header.IndexOf(name + "=", StringComparison.OrdinalIgnoreCase);
            if (index < 0) return null;
            var value = header.Substring(index + name.Length + 1);
            if (value.StartsWith("\"", StringComparison.Ordinal))
                return value.Substring(1, value.IndexOf('"', 1) - 1);
            var end = value.IndexOf(',');
            return (end < 0 ? value : value.Substring(0, end)).Trim();
        }

        /// <summary>Authorization header value answering a WWW-/Proxy-Authenticate challenge.</summary>
        public static string Answer(string challenge, string username, string password, SIPMethodsEnum method, string uri)
        {
            var realm = Param(challenge, "realm");
            var nonce = Param(challenge, "nonce");
            var qop = Param(challenge, "qop");
            var opaque = Param(challenge, "opaque");
            var ha1 = Md5($"{username}:{realm}:{password}");
            var ha2 = Md5($"{method}:{uri}");
            var cnonce = Sys.Crypto.GetRandomString(8);
            const string nc = "00000001";
            var useQop = qop != null && qop.Split(',').Any(q => q.Trim() == "auth");
            var response = useQop ? Md5($"{ha1}:{nonce}:{nc}:{cnonce}:auth:{ha2}") : Md5($"{ha1}:{nonce}:{ha2}");
            var result = $"Digest username=\"{username}\",realm=\"{realm}\",nonce=\"{nonce}\",uri=\"{uri}\",response=\"{response}\",algorithm=MD5";
            if (useQop) result += $",cnonce=\"{cnonce}\",nc={nc},qop=auth";
            if (opaque != null) result += $",opaque=\"{opaque}\"";
            return result;
        }
    }
}

namespace SIPSorcery.SIP.App
{
    public interface ISIPAccount
    {
        string SIPUsername { get; }
        string SIPPassword { get; }
        string SIPDomain { get; }
    }

    public interface ISIPServerUserAgent
    {
        SIPRequest CallRequest { get; }
        bool IsCancelled { get; }
    }

    public interface ISIPClientUserAgent
    {
        SIPCallDescriptor CallDescriptor { get; }
    }

    public class SIPClientUserAgent : ISIPClientUserAgent
    {
        internal SIPClientUserAgent(SIPCallDescriptor callDescriptor)
        {
            CallDescriptor = callDescriptor;
        }

        public SIPCallDescriptor CallDescriptor { get; }
    }

    public class SIPServerUserAgent : ISIPServerUserAgent
    {
        private readonly SIPTransport _transport;
        private readonly string _localTag = CallProperties.CreateNewTag();
        private int _finalResponseSent;

        internal SIPServerUserAgent(SIPTransport transport, SIPRequest invite)
        {
            _transport = transport;
            CallRequest = invite;
            ClientTransaction = new UASInviteTransaction(invite, this);
            OfferSDP = SDP.ParseSDPDescription(invite.Body);
        }

        public SIPRequest CallRequest { get; }
        public UASInviteTransaction ClientTransaction { get; }
        public SDP OfferSDP { get; }
        public bool IsCancelled { get; private set; }
        public bool IsAnswered => _finalResponseSent == 1;
        internal string LocalTag => _localTag;
        internal event Action<SIPServerUserAgent> Cancelled;

        internal SIPResponse GetResponse(SIPResponseStatusCodesEnum status, string reasonPhrase)
        {
            var response = SIPResponse.GetResponse(CallRequest, status, reasonPhrase);
            if (status != SIPResponseStatusCodesEnum.Trying && response.Header.To != null)
                response.Header.To.ToTag = _localTag;
            return response;
        }

        internal Task<SocketError> SendProvisional(SIPResponseStatusCodesEnum status) =>
            _transport.SendResponseAsync(GetResponse(status, null));

        public async Task ProgressAsync(SIPResponseStatusCodesEnum progressStatus, string reasonPhrase, string[] customHeaders, string progressContentType, string progressBody)
        {
            if (_finalResponseSent == 1) return;
            var response = GetResponse(progressStatus, reasonPhrase);
            if (customHeaders != null) response.Header.UnknownHeaders.AddRange(customHeaders);
            if (progressBody != null)
            {
                response.Header.ContentType = progressContentType;
                response.Body = progressBody;
            }

            await _transport.SendResponseAsync(response);
        }

        internal bool TrySendFinal() => Interlocked.CompareExchange(ref _finalResponseSent, 1, 0) == 0;

        public void Reject(SIPResponseStatusCodesEnum failureStatus, string reasonPhrase, string[] customHeaders = null)
        {
            if (!TrySendFinal()) return;
            var response = GetResponse(failureStatus, reasonPhrase);
            if (customHeaders != null) response.Header.UnknownHeaders.AddRange(customHeaders);
            _ = _transport.SendResponseAsync(response);
        }

        /// <summary>Ends the unanswered INVITE with 487 and marks the call cancelled.</summary>
        internal void Terminate()
        {
            if (!TrySendFinal()) return;
            IsCancelled = true;
            _ = _transport.SendResponseAsync(GetResponse(SIPResponseStatusCodesEnum.RequestTerminated, null));
            Cancelled?.Invoke(this);
        }

        internal Task<SocketError> SendFinal(SIPResponse response) => _transport.SendResponseAsync(response);
    }

    /// <summary>
    /// The fork's pairing of an RTP session with its optional BFCP session for one call.
    /// </summary>
    public class MediaSession : IDisposable
    {
        public MediaSession(RTPSession rtpSession, net.BFCP.BfcpSession bfcpSession = null, ILogger logger = null)
        {
            RtpSession = rtpSession;
            BfcpSession = bfcpSession;
            rtpSession.OnTimeout += mediaType => OnTimeout?.Invoke(mediaType);
        }

        public RTPSession RtpSession { get; }
        public net.BFCP.BfcpSession BfcpSession { get; }
        public bool IsClosed => RtpSession.IsClosed;

        public event Action<SDPMediaTypesEnum> OnTimeout;

        /// <summary>Points every stream's RTP and RTCP destination at the address, keeping the ports.</summary>
        public void SetGlobalDestination(IPAddress address)
        {
            foreach (var stream in RtpSession.AudioStreamList.Cast<net.RTP.MediaStream>().Concat(RtpSession.VideoStreamList))
            {
                if (stream.DestinationEndPoint != null && !stream.DestinationEndPoint.Address.Equals(address))
                    stream.DestinationEndPoint = new IPEndPoint(address, stream.DestinationEndPoint.Port);
                if (stream.ControlDestinationEndPoint != null && !stream.ControlDestinationEndPoint.Address.Equals(address))
                    stream.ControlDestinationEndPoint = new IPEndPoint(address, stream.ControlDestinationEndPoint.Port);
            }
        }

        public void Close(string reason)
        {
            RtpSession.Close(reason);
            BfcpSession?.Dispose();
        }

        public void Dispose() => Close("disposed");
    }

    public class SIPUserAgent : IDisposable
    {
        public const int TIMER_B_SECONDS = 32;

        private readonly SIPTransport _transport;
        private readonly SIPEndPoint _outboundProxy;
        private readonly bool _isTransportExclusive;
        private readonly ILogger _logger;
        private readonly object _lock = new object();
        private SIPServerUserAgent _pendingUas;
        private TaskCompletionSource<bool> _ackReceived;
        private MediaSession _mediaSession;
        private PendingInvite _pendingInvite;
        private bool _hungUp;
        private bool _disposed;

        private class PendingInvite
        {
            public SIPRequest Request;
            public SIPEndPoint Destination;
            public readonly TaskCompletionSource<SIPResponse> Final = new TaskCompletionSource<SIPResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
            public bool Provisional;
            public int AuthAttempts;
            public SIPClientUserAgent Uac;
        }

        public SIPUserAgent(SIPTransport transport, SIPEndPoint outboundProxy, bool isTransportExclusive = false, ISIPAccount answerSipAccount = null, ILogger logger = null)
        {
            _transport = transport;
            _outboundProxy = outboundProxy;
            _isTransportExclusive = isTransportExclusive;
            _logger = logger ?? NullLogger.Instance;
            _transport.SIPTransportRequestReceived += OnRequestReceived;
            _transport.SIPTransportResponseReceived += OnResponseReceived;
        }

        public SIPDialogue Dialogue { get; private set; }
        public bool IsCallActive => Dialogue != null && !_hungUp;

        public event Action<SIPDialogue> OnCallHungup;
        public event Action<ISIPServerUserAgent> ServerCallCancelled;
        public event Action<SDP> RenegotiationStarted;
        public event Action RenegotiationCompleted;
        public event Action<byte, int> OnDtmfTone;
        public event Action<ISIPClientUserAgent, SIPResponse> ClientCallTrying;
        public event Action<ISIPClientUserAgent, SIPResponse> ClientCallRinging;
        public event Action<ISIPClientUserAgent, SIPResponse> ClientCallAnswered;
        public event Action<ISIPClientUserAgent, string, SIPResponse> ClientCallFailed;

        #region incoming calls

        /// <summary>Takes an incoming INVITE: sends the given provisional status and returns its server agent.</summary>
        public async Task<SIPServerUserAgent> AcceptCallAsync(SIPRequest inviteRequest, SIPResponseStatusCodesEnum status = SIPResponseStatusCodesEnum.Trying)
        {
            var uas = new SIPServerUserAgent(_transport, inviteRequest);
            uas.Cancelled += u => ServerCallCancelled?.Invoke(u);
            lock (_lock) _pendingUas = uas;
            await uas.SendProvisional(status);
            return uas;
        }

        /// <summary>Answers the call with the media session's SDP and starts its media; true once the 200 OK is sent.</summary>
        public async Task<bool> Answer(SIPServerUserAgent uas, MediaSession mediaSession)
        {
            if (uas == null || uas.IsCancelled) return false;
            var rtp = mediaSession.RtpSession;
            var result = rtp.SetRemoteDescription(SdpType.offer, uas.OfferSDP);
            if (result != SetDescriptionResultEnum.OK)
            {
                _logger.LogWarning("Remote offer not accepted: {result}", result);
                uas.Reject(SIPResponseStatusCodesEnum.NotAcceptableHere, result.ToString());
                return false;
            }

            var invite = uas.CallRequest;
            var local = invite.LocalSIPEndPoint ?? _transport.GetLocalSIPEndPoint(invite.RemoteSIPEndPoint);
            var localAddress = local.Address.Equals(IPAddress.Any) ? IPAddress.Loopback : local.Address;
            var answer = rtp.CreateAnswer(rtp.Config.ExternalAddress ?? (rtp.Config.BindAddress != null && !IPAddress.Any.Equals(rtp.Config.BindAddress) ? rtp.Config.BindAddress : localAddress));

            if (!uas.TrySendFinal()) return false;
            var ok = uas.GetResponse(SIPResponseStatusCodesEnum.Ok, null);
            ok.Header.Contact = new List<SIPContactHeader> { new SIPContactHeader(null, new SIPURI(invite.URI.Scheme, new SIPEndPoint(local.Protocol, localAddress, local.Port))) };
            ok.Header.ContentType = SDP.SDP_MIME_CONTENT_TYPE;
            ok.Body = answer.ToString();

            var remoteContact = invite.Header.Contact.FirstOrDefault()?.ContactURI ?? invite.Header.From.FromURI;
            Dialogue = new SIPDialogue
            {
                CallId = invite.Header.CallId,
                LocalTag = uas.LocalTag,
                RemoteTag = invite.Header.From.FromTag,
                LocalUserField = invite.Header.To.ToUserField,
                RemoteUserField = invite.Header.From.FromUserField,
                RemoteTarget = remoteContact,
                CSeq = Sys.Crypto.GetRandomInt(1, 10000),
                RemoteCSeq = invite.Header.CSeq,
                Direction = SIPCallDirection.In,
                RemoteSIPEndPoint = invite.RemoteSIPEndPoint
            };
            _mediaSession = mediaSession;
            _ackReceived = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            WireDtmf(rtp);
            await rtp.Start();
            await uas.SendFinal(ok);
            if (invite.RemoteSIPEndPoint?.Protocol == SIPProtocolsEnum.udp)
                _ = RetransmitUntilAck(uas, ok);
            return true;
        }

        /// <summary>RFC 3261 13.3.1.4: the 2xx is resent at T1, doubling up to T2, until the ACK arrives.</summary>
        private async Task RetransmitUntilAck(SIPServerUserAgent uas, SIPResponse ok)
        {
            var interval = 500;
            for (var count = 1; count <= 7; count++)
            {
                var ack = _ackReceived;
                if (ack == null || await Task.WhenAny(ack.Task, Task.Delay(interval)) == ack.Task || _hungUp) return;
                _transport.RaiseResponseRetransmit(uas.ClientTransaction, ok, count);
                await uas.SendFinal(ok);
                interval = Math.Min(interval * 2, 4000);
            }
        }

        #endregion

        #region outgoing calls

        /// <summary>Calls and waits for the final answer; ringing and failure are raised as events.</summary>
        public Task<(bool success, string errorMessage, SIPResponse sipResponse)> TryingResponse(SIPCallDescriptor callDescriptor, MediaSession mediaSession, int ringTimeout, int tryingTimeout) =>
            PlaceCall(callDescriptor, mediaSession, ringTimeout, tryingTimeout);

        /// <summary>Calls and waits for the final answer (ringTimeout 0 waits until the transaction times out).</summary>
        public Task<(bool success, string errorMessage, SIPResponse sipResponse)> GetCallResponse(SIPCallDescriptor callDescriptor, MediaSession mediaSession, int ringTimeout) =>
            PlaceCall(callDescriptor, mediaSession, ringTimeout, TIMER_B_SECONDS);

        private async Task<(bool success, string errorMessage, SIPResponse sipResponse)> PlaceCall(SIPCallDescriptor descriptor, MediaSession mediaSession, int ringTimeout, int tryingTimeout)
        {
            var uri = SIPURI.ParseSIPURIRelaxed(descriptor.Uri);
            var destination = _outboundProxy ?? await SIPDns.ResolveAsync(uri, false, CancellationToken.None);
            if (destination == null)
                return Fail(new SIPClientUserAgent(descriptor), "Could not resolve destination", null);

            var rtp = mediaSession.RtpSession;
            var local = _transport.GetLocalSIPEndPoint(destination);
            var offer = rtp.CreateOffer(rtp.Config.ExternalAddress ?? (rtp.Config.BindAddress != null && !IPAddress.Any.Equals(rtp.Config.BindAddress) ? rtp.Config.BindAddress : local.Address));

            var fromUri = SIPURI.ParseSIPURIRelaxed(descriptor.From);
            var request = new SIPRequest(SIPMethodsEnum.INVITE, uri);
            var toUri = descriptor.To != null ? SIPURI.ParseSIPURIRelaxed(descriptor.To) : uri;
            request.Header = new SIPHeader(new SIPFromHeader(descriptor.FromDisplayName, fromUri, CallProperties.CreateNewTag()),
                                           new SIPToHeader(null, toUri, null), 1, CallProperties.CreateNewCallId())
            {
                CSeqMethod = SIPMethodsEnum.INVITE,
                ContentType = SDP.SDP_MIME_CONTENT_TYPE,
                UserAgent = SIPConstants.SipUserAgentVersionString
            };
            request.Header.Contact.Add(new SIPContactHeader(null, new SIPURI(fromUri.User, $"{local.Address}:{local.Port}", null, uri.Scheme, local.Protocol)));
            request.Header.Vias.PushViaHeader(new SIPViaHeader(local, CallProperties.CreateBranchId()));
            request.Body = offer.ToString();

            var pending = new PendingInvite { Request = request, Destination = destination, Uac = new SIPClientUserAgent(descriptor) };
            lock (_lock) _pendingInvite = pending;
            _mediaSession = mediaSession;

            var sendResult = await _transport.SendRequestAsync(destination, request);
            if (sendResult != SocketError.Success)
                return Fail(pending.Uac, $"Send failed: {sendResult}", null);

            var tryingDeadline = Task.Delay(TimeSpan.FromSeconds(tryingTimeout > 0 ? tryingTimeout : TIMER_B_SECONDS));
            var ringDeadline = ringTimeout > 0 ? Task.Delay(TimeSpan.FromSeconds(ringTimeout)) : Task.Delay(Timeout.Infinite);
            while (true)
            {
                var done = await Task.WhenAny(pending.Final.Task, tryingDeadline, ringDeadline);
                if (done == pending.Final.Task) break;
                if (done == tryingDeadline && pending.Provisional) continue;
                await SendCancel(pending);
                lock (_lock) _pendingInvite = null;
                return Fail(pending.Uac, done == tryingDeadline ? "No response to INVITE" : "Ring timeout", null);
            }

            var response = await pending.Final.Task;
            lock (_lock) _pendingInvite = null;
            if (response.StatusCode >= 300)
                return Fail(pending.Uac, response.ReasonPhrase, response);

            var answer = SDP.ParseSDPDescription(response.Body);
            if (answer != null)
            {
                var setResult = rtp.SetRemoteDescription(SdpType.answer, answer);
                if (setResult != SetDescriptionResultEnum.OK)
                {
                    Hangup();
                    return Fail(pending.Uac, $"Answer not accepted: {setResult}", response);
                }
            }

            WireDtmf(rtp);
            await rtp.Start();
            ClientCallAnswered?.Invoke(pending.Uac, response);
            return (true, null, response);
        }

        private (bool, string, SIPResponse) Fail(SIPClientUserAgent uac, string error, SIPResponse response)
        {
            ClientCallFailed?.Invoke(uac, error, response);
            return (false, error, response);
        }

        private async Task SendCancel(PendingInvite pending)
        {
            var invite = pending.Request;
            var cancel = new SIPRequest(SIPMethodsEnum.CANCEL, invite.URI)
            {
                Header = new SIPHeader(invite.Header.From, invite.Header.To, invite.Header.CSeq, invite.Header.CallId) { CSeqMethod = SIPMethodsEnum.CANCEL }
            };
            cancel.Header.Vias.PushViaHeader(invite.Header.Vias.TopViaHeader);
            await _transport.SendRequestAsync(pending.Destination, cancel);
        }

        private async Task OnResponseReceived(SIPEndPoint localEndPoint, SIPEndPoint remoteEndPoint, SIPResponse response)
        {
            PendingInvite pending;
            lock (_lock) pending = _pendingInvite;
            if (pending == null || response.Header.CallId != pending.Request.Header.CallId || response.Header.CSeqMethod != SIPMethodsEnum.INVITE
                || response.Header.CSeq != pending.Request.Header.CSeq)
                return;

            if (response.StatusCode < 200)
            {
                pending.Provisional = true;
                if (response.Status == SIPResponseStatusCodesEnum.Trying) ClientCallTrying?.Invoke(pending.Uac, response);
                else ClientCallRinging?.Invoke(pending.Uac, response);
                return;
            }

            if (response.StatusCode >= 300)
            {
                await SendAck(pending, response, false);
                var challenge = response.Header.AuthenticationHeader;
                var descriptor = pending.Uac.CallDescriptor;
                if ((response.Status == SIPResponseStatusCodesEnum.Unauthorised || response.Status == SIPResponseStatusCodesEnum.ProxyAuthenticationRequired)
                    && challenge != null && descriptor.Password != null && pending.AuthAttempts++ == 0)
                {
                    var invite = pending.Request;
                    invite.Header.CSeq++;
                    invite.Header.Vias = new SIPViaSet();
                    invite.Header.Vias.PushViaHeader(new SIPViaHeader(localEndPoint, CallProperties.CreateBranchId()));
                    var authorization = DigestAuth.Answer(challenge, descriptor.AuthUsername ?? descriptor.Username, descriptor.Password, SIPMethodsEnum.INVITE, invite.URI.ToString());
                    if (response.Status == SIPResponseStatusCodesEnum.Unauthorised) invite.Header.Authorization = authorization;
                    else invite.Header.ProxyAuthorization = authorization;
                    await _transport.SendRequestAsync(pending.Destination, invite);
                    return;
                }

                pending.Final.TrySetResult(response);
                return;
            }

            if (Dialogue == null)
            {
                var request = pending.Request;
                Dialogue = new SIPDialogue
                {
                    CallId = request.Header.CallId,
                    LocalTag = request.Header.From.FromTag,
                    RemoteTag = response.Header.To.ToTag,
                    LocalUserField = request.Header.From.FromUserField,
                    RemoteUserField = response.Header.To.ToUserField,
                    RemoteTarget = response.Header.Contact.FirstOrDefault()?.ContactURI ?? request.URI,
                    CSeq = request.Header.CSeq,
                    Direction = SIPCallDirection.Out,
                    RemoteSIPEndPoint = pending.Destination
                };
            }

            await SendAck(pending, response, true);
            pending.Final.TrySetResult(response);
        }

        /// <summary>ACK of a 2xx is a new transaction to the remote target; of a failure it reuses the INVITE branch.</summary>
        private async Task SendAck(PendingInvite pending, SIPResponse response, bool isSuccess)
        {
            var invite = pending.Request;
            var target = isSuccess ? response.Header.Contact.FirstOrDefault()?.ContactURI ?? invite.URI : invite.URI;
            var ack = new SIPRequest(SIPMethodsEnum.ACK, target)
            {
                Header = new SIPHeader(invite.Header.From, response.Header.To, invite.Header.CSeq, invite.Header.CallId) { CSeqMethod = SIPMethodsEnum.ACK }
            };
            var via = isSuccess
                ? new SIPViaHeader(new SIPEndPoint(pending.Destination.Protocol, new IPEndPoint(IPAddress.Any, 0)), CallProperties.CreateBranchId())
                : invite.Header.Vias.TopViaHeader;
            ack.Header.Vias.PushViaHeader(via);
            await _transport.SendRequestAsync(pending.Destination, ack);
        }

        #endregion

        #region in-dialogue requests

        private async Task OnRequestReceived(SIPEndPoint localEndPoint, SIPEndPoint remoteEndPoint, SIPRequest request)
        {
            if (_disposed) return;
            SIPServerUserAgent pendingUas;
            lock (_lock) pendingUas = _pendingUas;

            if (request.Method == SIPMethodsEnum.CANCEL && pendingUas != null && request.Header.CallId == pendingUas.CallRequest.Header.CallId)
            {
                await _transport.SendResponseAsync(SIPResponse.GetResponse(request, SIPResponseStatusCodesEnum.Ok, null));
                pendingUas.Terminate();
                return;
            }

            var dialogue = Dialogue;
            if (dialogue == null || request.Header.CallId != dialogue.CallId) return;

            // Only ACK, BYE and re-INVITE are acted on; any other in-dialogue method, such as
            // REFER, is dropped without a response in this stub, unlike SIPSorcery's user agent,
            // which handles REFER for call transfer.
            switch (request.Method)
            {
                case SIPMethodsEnum.ACK:
                    _ackReceived?.TrySetResult(true);
                    break;
                case SIPMethodsEnum.BYE:
                    await _transport.SendResponseAsync(SIPResponse.GetResponse(request, SIPResponseStatusCodesEnum.Ok, null));
                    CallEnded();
                    break;
                case SIPMethodsEnum.INVITE:
                    await Renegotiate(request);
                    break;
            }
        }

        private async Task Renegotiate(SIPRequest reInvite)
        {
            var offer = SDP.ParseSDPDescription(reInvite.Body);
            var rtp = _mediaSession?.RtpSession;
            if (rtp == null || offer == null)
            {
                await _transport.SendResponseAsync(SIPResponse.GetResponse(reInvite, SIPResponseStatusCodesEnum.NotAcceptableHere, null));
                return;
            }

            RenegotiationStarted?.Invoke(offer);
            var result = rtp.SetRemoteDescription(SdpType.offer, offer);
            if (result != SetDescriptionResultEnum.OK)
            {
                await _transport.SendResponseAsync(SIPResponse.GetResponse(reInvite, SIPResponseStatusCodesEnum.NotAcceptableHere, result.ToString()));
                return;
            }

            var local = reInvite.LocalSIPEndPoint;
            var answer = rtp.CreateAnswer(rtp.Config.ExternalAddress ?? (IPAddress.Any.Equals(local.Address) ? IPAddress.Loopback : local.Address));
            var ok = SIPResponse.GetResponse(reInvite, SIPResponseStatusCodesEnum.Ok, null);
            ok.Header.Contact = new List<SIPContactHeader> { new SIPContactHeader(null, new SIPURI(reInvite.URI.Scheme, local)) };
            ok.Header.ContentType = SDP.SDP_MIME_CONTENT_TYPE;
            ok.Body = answer.ToString();
            await _transport.SendResponseAsync(ok);
            RenegotiationCompleted?.Invoke();
        }

        /// <summary>RFC 4733 telephone-event: one OnDtmfTone per event, on the packet with the end bit.</summary>
        private void WireDtmf(RTPSession rtp)
        {
            rtp.OnRtpPacketReceivedByIndex += (index, endPoint, mediaType, packet) =>
            {
                if (mediaType != SDPMediaTypesEnum.audio || packet.Payload == null || packet.Payload.Length < 4) return;
                var format = rtp.AudioStreamList.ElementAtOrDefault(index)?.RemoteTrack?.GetFormatForPayloadID(packet.Header.PayloadType);
                if (format == null || !string.Equals(format.Value.Name(), "telephone-event", StringComparison.OrdinalIgnoreCase)) return;
                if ((packet.Payload[1] & 0x80) == 0) return;
                if (_lastDtmfTimestamp == packet.Header.Timestamp) return;
                _lastDtmfTimestamp = packet.Header.Timestamp;
                OnDtmfTone?.Invoke(packet.Payload[0], (packet.Payload[2] << 8) | packet.Payload[3]);
            };
        }

        private uint? _lastDtmfTimestamp;

        private void CallEnded()
        {
            if (_hungUp) return;
            _hungUp = true;
            _mediaSession?.Close("call hung up");
            OnCallHungup?.Invoke(Dialogue);
        }

        #endregion

        /// <summary>Cancels an outgoing call still waiting for its final answer.</summary>
        public void Cancel()
        {
            PendingInvite pending;
            lock (_lock) pending = _pendingInvite;
            if (pending == null || pending.Final.Task.IsCompleted) return;
            _ = SendCancel(pending);
            pending.Final.TrySetResult(new SIPResponse(SIPResponseStatusCodesEnum.RequestTerminated, "Cancelled"));
        }

        /// <summary>Ends the call: BYE when it is up, 487 to an incoming INVITE not yet answered.</summary>
        public void Hangup()
        {
            SIPServerUserAgent pendingUas;
            lock (_lock) pendingUas = _pendingUas;
            if (Dialogue == null)
            {
                if (pendingUas != null && !pendingUas.IsAnswered) pendingUas.Terminate();
                return;
            }

            if (_hungUp) return;
            var bye = Dialogue.GetInDialogRequest(SIPMethodsEnum.BYE);
            _ = _transport.SendRequestAsync(Dialogue.RemoteTarget.ToSIPEndPoint() ?? Dialogue.RemoteSIPEndPoint, bye);
            _hungUp = true;
            _mediaSession?.Close("hangup");
        }

        public void Close() => Hangup();

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _transport.SIPTransportRequestReceived -= OnRequestReceived;
            _transport.SIPTransportResponseReceived -= OnResponseReceived;
            if (_isTransportExclusive) _transport.Dispose();
        }
    }

    /// <summary>Keeps a contact registered with a registrar (RFC 3261 section 10), answering digest challenges.</summary>
    public class SIPRegistrationUserAgent
    {
        private readonly SIPTransport _transport;
        private readonly SIPEndPoint _outboundProxy;
        private readonly SIPURI _aor;
        private readonly string _authUsername;
        private readonly string _password;
        private readonly string _registrar;
        private readonly SIPURI _contact;
        private readonly int _expiry;
        private readonly string[] _customHeaders;
        private readonly int _attemptTimeoutSeconds;
        private readonly int _retryIntervalSeconds;
        private readonly int _maxAttempts;
        private readonly bool _exitOnUnequivocalFailure;
        private readonly string _callId = CallProperties.CreateNewCallId();
        private readonly string _fromTag = CallProperties.CreateNewTag();
        private int _cseq;
        private CancellationTokenSource _cts;
        private TaskCompletionSource<SIPResponse> _pending;

        public SIPRegistrationUserAgent(SIPTransport sipTransport, SIPEndPoint outboundProxy, SIPURI sipAccountAOR, string authUsername, string password,
                                        string realm, string registrarHost, SIPURI contactURI, int expiry, string[] customHeaders,
                                        int maxRegistrationAttemptTimeout, int registerFailureRetryInterval, int maxRegisterAttempts, bool exitOnUnequivocalFailure)
        {
            _transport = sipTransport;
            _outboundProxy = outboundProxy;
            _aor = sipAccountAOR;
            _authUsername = authUsername;
            _password = password;
            _registrar = registrarHost;
            _contact = contactURI;
            _expiry = expiry;
            _customHeaders = customHeaders;
            _attemptTimeoutSeconds = maxRegistrationAttemptTimeout;
            _retryIntervalSeconds = registerFailureRetryInterval;
            _maxAttempts = maxRegisterAttempts;
            _exitOnUnequivocalFailure = exitOnUnequivocalFailure;
            _transport.SIPTransportResponseReceived += OnResponse;
        }

        public event Action<SIPURI, SIPResponse> RegistrationSuccessful;
        public event Action<SIPURI, SIPResponse, string> RegistrationFailed;
        public event Action<SIPURI, SIPResponse, string> RegistrationTemporaryFailure;
        public event Action<SIPURI, SIPResponse> RegistrationRemoved;

        private Task OnResponse(SIPEndPoint local, SIPEndPoint remote, SIPResponse response)
        {
            if (response.Header.CallId == _callId && response.Header.CSeq == _cseq && response.StatusCode >= 200)
                _pending?.TrySetResult(response);
            return Task.CompletedTask;
        }

        public void Start()
        {
            _cts = new CancellationTokenSource();
            _ = RegistrationLoop(_cts.Token);
        }

        private async Task RegistrationLoop(CancellationToken ct)
        {
            var failures = 0;
            while (!ct.IsCancellationRequested)
            {
                var (response, error) = await Register(_expiry);
                if (response != null && response.StatusCode < 300)
                {
                    failures = 0;
                    RegistrationSuccessful?.Invoke(_aor, response);
                    var granted = response.Header.Expires > 0 ? response.Header.Expires : _expiry;
                    try { await Task.Delay(TimeSpan.FromSeconds(Math.Max(granted - 5, 1)), ct); }
                    catch (TaskCanceledException) { return; }
                    continue;
                }

                var unequivocal = response != null && (response.Status == SIPResponseStatusCodesEnum.Forbidden || response.Status == SIPResponseStatusCodesEnum.Unauthorised
                                                                                                          || response.Status == SIPResponseStatusCodesEnum.ProxyAuthenticationRequired);
                if (++failures >= _maxAttempts || (unequivocal && _exitOnUnequivocalFailure))
                {
                    RegistrationFailed?.Invoke(_aor, response, error);
                    return;
                }

                RegistrationTemporaryFailure?.Invoke(_aor, response, error);
                try { await Task.Delay(TimeSpan.FromSeconds(Math.Max(_retryIntervalSeconds, 1)), ct); }
                catch (TaskCanceledException) { return; }
            }
        }

        private async Task<(SIPResponse response, string error)> Register(int expiry)
        {
            var registrarUri = SIPURI.ParseSIPURIRelaxed(_registrar);
            var destination = _outboundProxy ?? await SIPDns.ResolveAsync(registrarUri, false, CancellationToken.None);
            if (destination == null) return (null, "Registrar could not be resolved");

            string authorization = null;
            var authIsProxy = false;
            for (var attempt = 0; attempt < 2; attempt++)
            {
                var local = _transport.GetLocalSIPEndPoint(destination);
                var contact = _contact.CopyOf();
                if (contact.HostAddress == IPAddress.Any.ToString()) contact.Host = $"{local.Address}:{local.Port}";
                var request = new SIPRequest(SIPMethodsEnum.REGISTER, new SIPURI(null, registrarUri.Host, null, registrarUri.Scheme, registrarUri.Protocol));
                request.Header = new SIPHeader(new SIPFromHeader(null, _aor, _fromTag), new SIPToHeader(null, _aor, null), Interlocked.Increment(ref _cseq), _callId)
                {
                    CSeqMethod = SIPMethodsEnum.REGISTER,
                    Expires = expiry,
                    UserAgent = SIPConstants.SipUserAgentVersionString
                };
                request.Header.Contact.Add(new SIPContactHeader(null, contact));
                request.Header.Vias.PushViaHeader(new SIPViaHeader(local, CallProperties.CreateBranchId()));
                if (_customHeaders != null) request.Header.UnknownHeaders.AddRange(_customHeaders);
                if (authorization != null)
                {
                    if (authIsProxy) request.Header.ProxyAuthorization = authorization;
                    else request.Header.Authorization = authorization;
                }

                _pending = new TaskCompletionSource<SIPResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
                var sent = await _transport.SendRequestAsync(destination, request);
                if (sent != SocketError.Success) return (null, $"Send failed: {sent}");
                var timeout = Task.Delay(TimeSpan.FromSeconds(_attemptTimeoutSeconds > 0 ? _attemptTimeoutSeconds : SIPUserAgent.TIMER_B_SECONDS));
                if (await Task.WhenAny(_pending.Task, timeout) == timeout) return (null, "Registration timed out");
                var response = await _pending.Task;
                var challenged = response.Status == SIPResponseStatusCodesEnum.Unauthorised || response.Status == SIPResponseStatusCodesEnum.ProxyAuthenticationRequired;
                if (!challenged || _password == null || attempt == 1 || response.Header.AuthenticationHeader == null)
                    return (response, response.StatusCode >= 300 ? response.ReasonPhrase : null);
                authIsProxy = response.Status == SIPResponseStatusCodesEnum.ProxyAuthenticationRequired;
                authorization = DigestAuth.Answer(response.Header.AuthenticationHeader, _authUsername ?? _aor.User, _password, SIPMethodsEnum.REGISTER, request.URI.ToString());
            }

            return (null, "Registration failed");
        }

        /// <summary>Stops re-registering; with unregister the binding is removed (Expires: 0).</summary>
        public void Stop(bool unregister = true)
        {
            _cts?.Cancel();
            if (!unregister) return;
            _ = Task.Run(async () =>
            {
                var (response, _) = await Register(0);
                if (response != null && response.StatusCode < 300) RegistrationRemoved?.Invoke(_aor, response);
                _transport.SIPTransportResponseReceived -= OnResponse;
            });
        }
    }
}
