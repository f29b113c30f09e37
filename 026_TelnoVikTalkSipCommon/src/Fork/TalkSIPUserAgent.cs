/*
 * Extends SIPSorcery's SIPUserAgent so that it can send its own in-dialog requests and wait for
 * their responses, and can answer INFO and OPTIONS requests itself. Pending requests are stored by
 * CSeq number in a concurrent dictionary. SendSipRequest adds an entry, and the transport's
 * response handler completes and removes it. RequestKeyFrame builds on SendSipRequest to send a
 * media-control picture_fast_update INFO. If the peer rejects that INFO once, the agent stops
 * sending it. Incoming INFO requests with media-control content raise OnKeyFrameRequested.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SIPSorcery.SIP;
using SIPSorcery.SIP.App;
using TelnoVik.Talk.Sip.Common.Extensions;

namespace TelnoVik.Talk.Sip.Common.Fork;

public class TalkSIPUserAgent : SIPUserAgent, IDisposable
{
    /// <summary>
    /// These handlers attach to the shared transport, so every message on it reaches this agent;
    /// Dispose must detach them.
    /// </summary>
    public TalkSIPUserAgent(SIPTransport transport, SIPEndPoint outboundProxy, ILogger logger, IPAddress remoteIpAddress, IPAddress localIpAddress, bool isTransportExclusive = false, ISIPAccount answerSipAccount = null) : base(transport, outboundProxy, isTransportExclusive, answerSipAccount, logger)
    {
        _transport = transport;
        _transport.SIPTransportRequestReceived += TransportOnSIPTransportRequestReceived;
        _transport.SIPTransportResponseReceived += TransportOnSIPTransportResponseReceived;
        _outboundProxy = outboundProxy;
        _logger = logger;
        LocalIpAddress = localIpAddress;
        RemoteIpAddress = remoteIpAddress;
    }

    public IPAddress RemoteIpAddress { get; }
    public IPAddress LocalIpAddress { get; }
    public IPEndPoint IpEndPoint => _outboundProxy.GetIPEndPoint();

    /// <summary>
    /// This hides the base Dispose. Because the class re-implements IDisposable, an IDisposable
    /// reference calls this method, but a reference typed as SIPUserAgent calls only the base
    /// method and leaves the handlers attached.
    /// </summary>
    public new void Dispose()
    {
        _transport.SIPTransportRequestReceived -= TransportOnSIPTransportRequestReceived;
        _transport.SIPTransportResponseReceived -= TransportOnSIPTransportResponseReceived;
        base.Dispose();
    }

    private Task TransportOnSIPTransportResponseReceived(SIPEndPoint localsipendpoint, SIPEndPoint remoteendpoint, SIPResponse sipresponse)
    {
        // Responses are matched only by CSeq number, and a response with no pending entry is
        // ignored. For example, if a request was sent with CSeq 7, the response with CSeq 7
        // completes it.
        if (_responses.TryRemove(sipresponse.Header.CSeq, out var taskCompletionSource))
            taskCompletionSource.SetResult(sipresponse);
        return Task.CompletedTask;
    }

    private async Task TransportOnSIPTransportRequestReceived(SIPEndPoint localSipEndpoint, SIPEndPoint remoteEndpoint, SIPRequest sipRequest)
    {
        // Only in-dialog requests are handled here: both tags must be present and the Call-ID must
        // match the current dialogue. All other requests are left to the base agent.
        if (Dialogue != null && sipRequest.Header.From?.FromTag != null && sipRequest.Header.To?.ToTag != null && sipRequest.Header.CallId == Dialogue.CallId)
        {
            if (sipRequest.Method == SIPMethodsEnum.INFO)
            {
                // The 200 OK is sent before the key-frame handler runs, so a slow handler does not
                // delay the reply.
                var inboundRequestOk = SIPResponse.GetResponse(sipRequest, SIPResponseStatusCodesEnum.Ok, null);
                await _transport.SendResponseAsync(inboundRequestOk).ConfigureAwait(false);
                if (sipRequest.Header.ContentType == "application/media_control+xml")
                {
                    // If there are no subscribers, task is null. If there are several, the
                    // multicast delegate returns only the last handler's task, so only that task
                    // is awaited.
                    var task = OnKeyFrameRequested?.Invoke();
                    if (task != null)
                        await task;
                }
            }

            if (sipRequest.Method == SIPMethodsEnum.OPTIONS)
            {
                var inboundRequestOk = SIPResponse.GetResponse(sipRequest, SIPResponseStatusCodesEnum.Ok, null);
                await _transport.SendResponseAsync(inboundRequestOk).ConfigureAwait(false);
            }
        }
    }

    public event Func<Task> OnKeyFrameRequested;

    /// <summary>
    /// The completion source is registered before sending, so a fast response cannot arrive before
    /// anything is waiting for it. The method returns the response, or null if the send fails, no
    /// reply comes within the timeout, or an exception is thrown.
    /// </summary>
    public async Task<SIPResponse> SendSipRequest(SIPRequest request)
    {
        var taskCompletionSource = new TaskCompletionSource<SIPResponse>();
        _responses.TryAdd(request.Header.CSeq, taskCompletionSource);
        try
        {
            var sendRequestResult = await _transport.SendRequestAsync(_outboundProxy, request);
            if (sendRequestResult == SocketError.Success)
            {
                var timeOutTask = Task.Delay(_sipResponseTimeout);
                var completedTask = await Task.WhenAny(timeOutTask, taskCompletionSource.Task);
                // On timeout the entry is removed, and control falls through to the warning log
                // and the null return.
                if (completedTask == timeOutTask)
                    _responses.TryRemove(request.Header.CSeq, out _);
                else
                    return await taskCompletionSource.Task;
            }

            _logger.LogWarning("Ошибка при отправке sip запроса {error}", sendRequestResult);
            _responses.TryRemove(request.Header.CSeq, out _);
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, "Ошибка при отправке Sip запроса {errorMessage}, {request}", exception.Message, request);
        }

        return null;
    }

    /// <summary>
    /// Returns true only for a 200 OK. A non-OK reply sets the unsupported flag. After that, every
    /// call returns false without sending. A null result, from a timeout or send error, leaves the
    /// flag unset, so a later call tries again. If Dialogue is null, the exception is caught and
    /// the method returns false.
    /// </summary>
    public async Task<bool> RequestKeyFrame()
    {
        if (XmlRequestKeyFrameNotSupported)
            return false;
        try
        {
            var generatedRequest = Dialogue.GetInDialogRequest(SIPMethodsEnum.INFO, null);
            generatedRequest.Body = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><media_control><vc_primitive><to_encoder><picture_fast_update/></to_encoder></vc_primitive></media_control>";
            generatedRequest.Header.ContentType = "application/media_control+xml";
            var response = await SendSipRequest(generatedRequest);
            if (response != null && response.Status == SIPResponseStatusCodesEnum.Ok)
                return true;
            if (response != null && response.Status != SIPResponseStatusCodesEnum.Ok)
                XmlRequestKeyFrameNotSupported = true;
        }
        catch (Exception exception)
        {
            _logger.LogDebug(exception, "Ошибка при отправке KeyFrame");
        }

        return false;
    }

    private readonly SIPTransport _transport;
    /// <summary>
    /// The maximum time SendSipRequest waits for a matching response.
    /// </summary>
    private readonly TimeSpan _sipResponseTimeout = TimeSpan.FromSeconds(10);
    private readonly SIPEndPoint _outboundProxy;
    private readonly ConcurrentDictionary<int, TaskCompletionSource<SIPResponse>> _responses = new();
    private readonly ILogger _logger;
    /// <summary>
    /// Once set, this flag is never cleared during the agent's lifetime.
    /// </summary>
    private bool XmlRequestKeyFrameNotSupported;
}
