/*
 * Hosts the SIP listener shared by concrete servers. Start opens UDP, TCP and TLS channels on the
 * configured ports and subscribes to incoming requests; each request is wrapped in tracing and
 * telemetry and then dispatched by method. INVITE requests are validated and handed to the
 * abstract IncomingCallProcessor, whose optional result becomes the reply, while BYE, SUBSCRIBE,
 * REGISTER and OPTIONS outside a dialog get fixed replies. The transport exists only after Start
 * and is shut down in DisposeAsync.
 */
using Microsoft.Extensions.Logging;
using SIPSorcery.SIP;
using SIPSorcery.Sys;
using TelnoVik.Talk.Common.Logs.Log;
using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.Sip.Common.Configuration;
using TelnoVik.Talk.Sip.Common.Extensions;
using TelnoVik.Talk.Sip.Common.Fork;
using TelnoVik.Talk.Sip.Common.Telemetry;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.Sip.Common.Sip;

public abstract class SipServerBase<TSipConfiguration> : ISipServer, IAsyncDisposable
    where TSipConfiguration : SipConfiguration
{
    private const string SipUserAgent = "ixnelio sip agent";

    private readonly IDdosProtection _ddosProtection;
    private readonly ILogger<SipServerBase<TSipConfiguration>> _logger;
    private readonly ICertificateResolver _certificateResolver;
    private readonly ISipTelemetryService _sipTelemetryService;
    private readonly System.Diagnostics.ActivitySource _activitySource;
    /// <summary>
    /// Set to 1 by the first Start call and never reset, even if startup fails.
    /// </summary>
    private int _isStarted;
    private SIPTransport _sipTransport;
    protected readonly TSipConfiguration Configuration;

    protected SipServerBase(TSipConfiguration sipConfiguration,
                            ICertificateResolver certificateResolver,
                            ISipTelemetryService sipTelemetryService,
                            IDdosProtection ddosProtection,
                            TelemetryInstrumentation telemetryInstrumentation,
                            ILogger<SipServerBase<TSipConfiguration>> logger)
    {
        Configuration = sipConfiguration;
        _certificateResolver = certificateResolver;
        _logger = logger;
        _ddosProtection = ddosProtection;
        _sipTelemetryService = sipTelemetryService;
        _activitySource = telemetryInstrumentation.ActivitySource;
        // Being static, this setting applies to the whole process, not just this instance.
        SIPConstants.SipUserAgentVersionString = SipUserAgent; // Определяет заголовок User-Agent в ответе на Options запрос. По умолчанию sipsorcery
    }

    public Task<bool> Start()
    {
        // The compare-exchange lets exactly one caller run startup. Later or concurrent calls get
        // false, and a failed attempt leaves the flag set so startup is not retried.
        if (Interlocked.CompareExchange(ref _isStarted, 1, 0) == 0)
        {
            try
            {
                // The global RTP port range is replaced only when one is configured and valid.
                if (Configuration.PortRange?.IsValid() == true)
                {
                    RtpPortRangeConfiguration.SetCurrentPortRange(new PortRange(Configuration.PortRange.Start, Configuration.PortRange.End));
                    _logger.LogInformation("Установлены порты для RTP: {startPort},{endPort}", Configuration.PortRange.Start, Configuration.PortRange.End);
                }

                _logger.LogInformation("Запуск Sip сервера на портах: {sipPort},{secureSipPort}", Configuration.SipPort, Configuration.SecureSipPort);
                _sipTransport = new SIPTransport
                {
                    // Включает обработку всех Sip-запросов в одном потоке. Актуально если перед сервером стоит защита от DDoS-атак(Ixnelio.Backend.Gateway.Kontrabas)
                    MaxInMessageQueueCount = 0,
                    SipRequestProtection = _ddosProtection
                };
                // UDP and TCP share SipPort, while TLS listens on SecureSipPort.
                _sipTransport.AddSIPUDPChannel(Configuration.SipPort);
                _sipTransport.AddTalkSipTcpChannel(Configuration.SipPort, Configuration.EnableTcpSpamProtector, _logger);
                _sipTransport.AddSIPTLSChannel(_certificateResolver, Configuration.SecureSipPort);
                _sipTransport.SIPTransportRequestReceived += SipTransport_SIPTransportRequestReceived;

                _sipTransport.EnableTraceLogs(_logger);
                return Task.FromResult(true);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Не удалось запустить Sip ");
            }
        }

        return Task.FromResult(false);
    }

    private async Task SipTransport_SIPTransportRequestReceived(SIPEndPoint localSIPEndPoint, SIPEndPoint remoteEndPoint, SIPRequest sipRequest)
    {
        // The activity is disposed in finally. An exception from building the telemetry context is
        // not caught, while failures during processing are logged and counted as errors.
        var activity = _activitySource.StartActivity("SipTransport_SIPTransportRequestReceived");
        SipRequestTelemetryContext? telemetryContext;

        try
        {
            telemetryContext = sipRequest.ToTelemetryContext();
            try
            {
                _sipTelemetryService.SendAccepted(telemetryContext);
                // The tracker is disposed when the block exits, whether normally or by exception.
                using (_sipTelemetryService.TrackDuration(telemetryContext))
                {
                    await ProcessSipRequest(localSIPEndPoint, remoteEndPoint, sipRequest);
                }
            }
            catch (Exception e)
            {
                _sipTelemetryService.SendError(telemetryContext);
                _logger.LogError(e, "Ошибка при обработке запроса. {callId}", sipRequest.GetCallId());
            }
        }
        finally
        {
            activity?.Dispose();
        }
    }

    private async Task ProcessSipRequest(SIPEndPoint localSIPEndPoint, SIPEndPoint remoteEndPoint, SIPRequest sipRequest)
    {
        // Requests rejected here are only logged, and no SIP response is sent.
        if (IsInvalidRequest(sipRequest))
        {
            var contact = sipRequest.GetContact();
            var calledNumber = sipRequest.GetSipNumber();
            var callId = sipRequest.GetCallId();
            _logger.LogWarning(
                "Входящий звонок с номера {contact} на номер {sipNumber} не прошел валидацию. {callId}",
                contact,
                calledNumber,
                callId);
            return;
        }

        // A request carrying both a From tag and a To tag belongs to an existing dialog and gets
        // no reply here.
        if (sipRequest.Header.From?.FromTag != null && sipRequest.Header.To?.ToTag != null)
            return;

        if (sipRequest.Method == SIPMethodsEnum.INVITE)
        {
            var contextLogger = CreateContextLogger(sipRequest);
            // False means the rejection reply has already been sent.
            if (await ValidateInviteRequest(sipRequest, contextLogger) == false)
                return;

            var callDirectionHints = new TalkSIPUserAgent(_sipTransport, remoteEndPoint, contextLogger,
                                                          remoteEndPoint.Address, localSIPEndPoint.Address, false);
            // A null result sends nothing from here; otherwise the result's status code and
            // message form the reply.
            var callResult = await IncomingCallProcessor(callDirectionHints, sipRequest, contextLogger);
            if (callResult is not null)
            {
                var okResponse = SIPResponse.GetResponse(sipRequest, callResult.StatusCode, callResult.Message);
                await _sipTransport.SendResponseAsync(okResponse);
            }
        }
        else if (sipRequest.Method == SIPMethodsEnum.BYE)
        {
            // A BYE reaching this point lacks a From or To tag, so it is answered with 481.
            var noCallLegResponse = SIPResponse.GetResponse(sipRequest, SIPResponseStatusCodesEnum.CallLegTransactionDoesNotExist, null);
            await _sipTransport.SendResponseAsync(noCallLegResponse);
        }
        else if (sipRequest.Method == SIPMethodsEnum.SUBSCRIBE)
        {
            var methodNotAllowedResponse = SIPResponse.GetResponse(sipRequest, SIPResponseStatusCodesEnum.MethodNotAllowed, null);
            await _sipTransport.SendResponseAsync(methodNotAllowedResponse);
        }
        else if (sipRequest.Method is SIPMethodsEnum.REGISTER or SIPMethodsEnum.OPTIONS)
        {
            // REGISTER and OPTIONS get 200 without anything being stored; methods not listed get
            // no reply.
            var okResponse = SIPResponse.GetResponse(sipRequest, SIPResponseStatusCodesEnum.Ok, null);
            await _sipTransport.SendResponseAsync(okResponse);
        }
    }

    public ValueTask DisposeAsync()
    {
        // The null checks cover disposal without a successful Start, when no transport was
        // created.
        _sipTransport?.Shutdown();
        _sipTransport?.Dispose();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Every log entry from the returned logger carries the call ID, SIP number and From user.
    /// </summary>
    private ILogger CreateContextLogger(SIPRequest request)
    {
        return _logger.WithContext(
            new Dictionary<string, object>
            {
                { "callId", request.GetCallId() },
                { "sipNumber", request.GetSipNumber() },
                { "fromNumber", request.GetFromUser() }
            });
    }

    private async ValueTask<bool> ValidateInviteRequest(SIPRequest sipRequest, ILogger contextLogger)
    {
        // An INVITE whose Expires header is 0 is answered with 408 and goes no further.
        if (sipRequest.Header.Expires == 0)
        {
            contextLogger.LogWarning("Звонок не прошел валидацию на Expires. В заголовке 0");
            var okResponse = SIPResponse.GetResponse(sipRequest, SIPResponseStatusCodesEnum.RequestTimeout, "Expires is 0");
            await _sipTransport.SendResponseAsync(okResponse);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The default accepts every request. An override returning true makes a request be dropped
    /// with only a warning log.
    /// </summary>
    protected virtual bool IsInvalidRequest(SIPRequest sipRequest)
    {
        return false;
    }

    /// <summary>
    /// Called for each valid INVITE with a user agent bound to the remote endpoint. A returned
    /// result is sent as the reply; null sends none from here.
    /// </summary>
    protected abstract Task<SipCallResult?> IncomingCallProcessor(TalkSIPUserAgent sipAgent, SIPRequest sipRequest, ILogger contextLogger);
}
