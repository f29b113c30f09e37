/*
 * Bridges SIP calls into conferences and keeps a registry of live bridge sessions. An incoming
 * call is checked against the registration service (user lookup by inner phone, codec check,
 * creation of an incoming call record) before it is accepted and joined. An outgoing call arrives
 * with ready join parameters and is joined directly. Both kinds go into one concurrent dictionary
 * keyed by call id, which feeds the call gauges. Entries are removed when a session raises its end
 * event or when the platform cancels a ringing call. A background loop started in the constructor
 * polls call statuses every second until Dispose sets the stop flag.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.Common.WebRtc.Certificate;
using TelnoVik.Talk.ConferenceTools.Conference;
using TelnoVik.Talk.ConferenceTools.Talk;
using TelnoVik.Talk.Sip.Common.Exceptions;
using TelnoVik.Talk.Sip.Common.Extensions;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.SipAdapter.Context;
using TelnoVik.Talk.SipAdapter.Entities;
using TelnoVik.Talk.SipAdapter.Extensions;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Client;
using TelnoVik.Talk.Telephony.RegistrationService.Domain;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.SipAdapter.Services;

internal class ConferenceBridgeService : IConferenceBridgeService
{
    /// <summary>
    /// The shared registration client uses the context API key and serves outgoing sessions and
    /// status polling. Incoming calls get their own client per call. The _sessions field
    /// initializer runs before this body, so the polling loop and the gauges can read the
    /// dictionary as soon as they start.
    /// </summary>
    public ConferenceBridgeService(
        SipAdapterConfiguration sipAdapterConfiguration,
        IRegistrationServiceApiClientFactory registrationServiceApiClientFactory,
        ISipAdapterContext sipAdapterContext,
        IPrometheusMetricService metricService,
        ICertificateManager certificateManager,
        IDdosProtection ddosProtection,
        ILogger<ConferenceBridgeService> logger)
    {
        _sipAdapterConfiguration = sipAdapterConfiguration;
        _logger = logger;
        _ddosProtection = ddosProtection;
        _registrationServiceApiClientFactory = registrationServiceApiClientFactory;
        _certificateManager = certificateManager;
        _waitParticipantsOnJoinTimeout = TimeSpan.FromSeconds(sipAdapterConfiguration.WaitParticipantsOnJoinTimeoutInSeconds);
        _sipCallDebugConfig = sipAdapterConfiguration.IncomingSipCallDebug.ToSipCallDebugConfig();
        _conferenceRegion = sipAdapterConfiguration.ConferenceRegion;
        _commonRegistrationServiceClient = registrationServiceApiClientFactory.Create(sipAdapterContext.ApiKey);

        // Starts the polling loop for ringing outgoing calls. It keeps running until Dispose sets
        // _disposed.
        _cancellationOutgoingCallsTask = Task.Factory.StartNew(CancellationOutgoingCallsTask, TaskCreationOptions.LongRunning);

        // The gauges are recomputed from the dictionary each time metrics are collected. "calls"
        // equals "calls_incoming" plus "calls_outgoing", because every session is counted by
        // IsIncomingCall.
        metricService.CreateObservableGauge("calls", () => _sessions.Count);
        metricService.CreateObservableGauge("calls_incoming", () => _sessions.Values.Count(x => x.IsIncomingCall));
        metricService.CreateObservableGauge("calls_outgoing", () => _sessions.Values.Count(x => !x.IsIncomingCall));
    }

    /// <summary>
    /// The call is initialised before its id, number or attributes are read. From then on, each
    /// rejection path rejects and disposes the call itself and returns without throwing.
    /// </summary>
    public async Task RegisterIncomingSipCall(IIncomingSipCall sipCall, ILogger contextLogger)
    {
        try
        {
            await sipCall.InitCall();
            sipCall.SetSessionIdContext(sipCall.CallId);
            contextLogger = contextLogger.WithContext(new Dictionary<string, object?>
            {
                ["talkSipCallId"] = sipCall.CallId
            });

            contextLogger.LogInformation("Входящий звонок. Сессия {sessionId}", sipCall.CallId);

            var apiKey = sipCall.Attributes.GetApiKey();
            // The per-call client takes the API key carried in the SIP attributes and the optional
            // debug config, not the adapter's shared key.
            var registrationServiceApiClient = _registrationServiceApiClientFactory.Create(apiKey, _sipCallDebugConfig);

            var findUserResult = await registrationServiceApiClient.FindUserByInnerPhone(sipCall.SipNumber);
            // A failed lookup request is answered with BadRequest. A successful lookup that finds
            // no user is answered separately with NumberNotFound.
            if (!findUserResult.IsSuccessful)
            {
                contextLogger.LogInformation("Не удалось удалось найти пользователя для номера {sipNumber}, Ошибка {errorMessage}. Код: {errorCode}",
                                             sipCall.SipNumber,
                                             findUserResult.Error?.ErrorMessage,
                                             findUserResult.StatusCode);
                sipCall.RejectCall(RejectCallStatus.BadRequest);
                sipCall.Dispose();
                return;
            }

            if (!findUserResult.Response.Found)
            {
                contextLogger.LogInformation("Не удалось найти пользователя для номера {sipNumber}", sipCall.SipNumber);
                sipCall.RejectCall(RejectCallStatus.NumberNotFound);
                sipCall.Dispose();
                return;
            }

            // The endpoint is whitelisted once the number belongs to a known user, before the
            // codec check. A caller with a known number but no common codec is therefore still
            // whitelisted.
            _ddosProtection.AddEndpointWhiteList(sipCall.IpEndPoint);

            contextLogger = contextLogger.WithContext(findUserResult.Response.CreateLogContext());

            if (sipCall.SipCodecsInformation.IsIncorrect)
            {
                contextLogger.LogInformation("Не удалось найти общих кодеков");
                sipCall.RejectCall(RejectCallStatus.BadRequest);
                sipCall.Dispose();
                return;
            }

            // A missing caller number is sent as "unknown", while the join parameters below
            // receive the raw, possibly null, FromNumber.
            var createIncomingSipCallRequest = new CreateIncomingSipCallRequest
            {
                TalkSipCallId = sipCall.CallId,
                PredefinedRoomName = sipCall.Attributes.GetRoomName(),
                FromNumber = sipCall.FromNumber ?? "unknown",
                ToNumber = sipCall.SipNumber,
            };

            var createIncomingSipCallResult = await registrationServiceApiClient.CreateIncomingSipCall(createIncomingSipCallRequest);
            if (!createIncomingSipCallResult.IsSuccessful)
            {
                contextLogger.LogInformation("Не удалось обработать входящий sip звонок {sipNumber}, Ошибка {errorMessage}. Код: {errorCode}",
                                             sipCall.SipNumber,
                                             createIncomingSipCallResult.Error?.ErrorMessage,
                                             createIncomingSipCallResult.StatusCode);
                sipCall.RejectCall(RejectCallStatus.BadRequest);
                sipCall.Dispose();
                return;
            }

            // The session is registered and subscribed to its end event before AcceptCall. This
            // way the gauges count it and its end removes it even if the join fails later.
            var sipToWebRtcSession = new SipToConferenceBridgeSession(sipCall, registrationServiceApiClient, _waitParticipantsOnJoinTimeout, contextLogger);
            sipToWebRtcSession.OnBridgeSessionEnd += SipToConferenceSession_OnBridgeSessionEnd;
            // TryAdd keeps an existing entry with the same call id. In that case this new session
            // is not stored, but the call still proceeds.
            _sessions.TryAdd(sipToWebRtcSession.CallId, sipToWebRtcSession);

            await sipCall.AcceptCall();

            contextLogger = contextLogger.WithContext(createIncomingSipCallResult.Response.CreateLogContext());

            contextLogger.LogInformation("Получили информацию о конференции для подключения");

            var conferenceJoinParams = createIncomingSipCallResult.Response.ToConferenceJoinParams(sipCall.FromNumber, _sipAdapterConfiguration);

            var conference = BuildConference(conferenceJoinParams, contextLogger);

            await sipToWebRtcSession.IncomingSipCallJoinToConference(conference);
        }
        catch (Exception ex)
        {
            // Any exception from any step, including after AcceptCall, rejects the call with
            // InternalServerError and disposes it. The log uses the context logger as enriched up
            // to the point of failure.
            sipCall.RejectCall(RejectCallStatus.InternalServerError);
            sipCall.Dispose();
            contextLogger.LogError(ex, "Возникла ошибка при обработке входящего sip звонка");
        }
    }

    /// <summary>
    /// Returns the session's own result tuple. A SipCallRejectedException is rethrown to the caller
    /// after the call and session are disposed. Every other exception becomes (false, "Unknown
    /// Error").
    /// </summary>
    public async Task<(bool Success, string StatusMessage)> RegisterOutgoingSipCall(IOutgoingSipCall sipCall, ConferenceJoinParams conferenceJoinParams, ILogger contextLogger)
    {
        OutgoingSipToConferenceBridgeSession? sipToWebRtcSession = null;
        try
        {
            sipCall.SetSessionIdContext(sipCall.CallId);

            contextLogger.LogInformation("Исходящий звонок. Сессия {sessionId}", sipCall.CallId);

            sipToWebRtcSession = new OutgoingSipToConferenceBridgeSession(sipCall, _commonRegistrationServiceClient, _waitParticipantsOnJoinTimeout, contextLogger);
            sipToWebRtcSession.OnBridgeSessionEnd += SipToConferenceSession_OnBridgeSessionEnd;

            var conference = BuildConference(conferenceJoinParams, contextLogger);

            // The session is added before the join so the polling loop can find it while it is
            // still ringing and cancel it.
            _sessions.TryAdd(sipToWebRtcSession.CallId, sipToWebRtcSession);

            var result = await sipToWebRtcSession.OutgoingSipCallJoinToConference(conference);

            if (!result.Success)
            {
                _logger.LogInformation("SipUserAgent не смог установить исходящий вызов");
                // A failed join disposes the session here. The result is still returned unchanged
                // to the caller.
                sipToWebRtcSession.Dispose();
            }

            return result;
        }
        catch (SipCallRejectedException)
        {
            sipCall.Dispose();
            // ReSharper disable once MethodHasAsyncOverload
            sipToWebRtcSession?.Dispose();
            throw;
        }
        catch (Exception ex)
        {
            sipCall.Dispose();
            // ReSharper disable once MethodHasAsyncOverload
            sipToWebRtcSession?.Dispose();
            contextLogger.LogError(ex, "Возникла ошибка при обработке исходящего sip звонка");
            return (false, "Unknown Error");
        }
    }

    /// <summary>
    /// Only raises the stop flag. The polling loop notices it after its current delay, so it ends
    /// within about one second.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
    }

    /// <summary>
    /// Writes the adapter's region into the participant inside the caller's params object. That
    /// change stays visible to the caller. The conference gets the service logger, not the per-call
    /// context logger.
    /// </summary>
    private IConference BuildConference(ConferenceJoinParams conferenceJoinParams, ILogger contextLogger)
    {
        conferenceJoinParams.Participant.Region = _conferenceRegion;
        var endpoint = XmppUrlHelper.CreateXmppEndpointUrl(conferenceJoinParams.DomainAddress,
                                                           conferenceJoinParams.ConferenceId,
                                                           conferenceJoinParams.SessionToken,
                                                           conferenceJoinParams.PinCode,
                                                           conferenceJoinParams.TicketId);

        contextLogger.LogInformation("Готовим подключение к конференции на хосту {hostName}.", conferenceJoinParams.DomainAddress);
        return new Conference(_certificateManager,
                              conferenceJoinParams.Participant,
                              conferenceJoinParams.ConferenceId,
                              endpoint,
                              conferenceJoinParams.ConferenceOptions,
                              _logger);
    }

    /// <summary>
    /// Shared end handler for incoming and outgoing sessions. It unregisters the session and then
    /// disposes it.
    /// </summary>
    private Task SipToConferenceSession_OnBridgeSessionEnd(SipToConferenceBridgeSession bridgeSession)
    {
        _logger.LogInformation("Удаление bridge сессии с id {sessionId}", bridgeSession.CallId);
        _sessions.TryRemove(bridgeSession.CallId, out _);
        bridgeSession.Dispose();
        return Task.CompletedTask;
    }

    private async Task CancellationOutgoingCallsTask()
    {
        while (!_disposed)
        {
            try
            {
                //Нужно узнать, не завершился ли вызов пользователем в UI до его дозвона

                var outgoingSessionsCallsInProgress = _sessions.Values.Where(x => x is { IsActive: false }).ToArray();
                // Any session that is not yet active counts as "ringing" here. The query is
                // skipped entirely when there are none.
                if (outgoingSessionsCallsInProgress.Any())
                {
                    var callIds = outgoingSessionsCallsInProgress.Select(x => x.CallId).ToArray();
                    _logger.LogInformation("Найдено {callsCount} исходящих вызовов в состоянии дозвона", callIds.Length);

                    // Only sessions the service reports as canceled come back. The other statuses
                    // are filtered out in GetCancelled.
                    var statusItems = await GetCancelled(callIds);
                    foreach (var statusItem in statusItems)
                    {
                        // A session can end between the snapshot and the reply. Such ids no longer
                        // match and are skipped.
                        if (_sessions.TryGetValue(statusItem.TalkSipCallId, out var session))
                        {
                            switch (statusItem.Status)
                            {
                                // позвонивший решил положить трубку и прекратить дозвон - ничего не делаем (если просто завершим сессия, то получим ошибку Destination unreachable из-за того, что позвонивший уже не ждет ответа на своем клиенте и ничего дальше не отправляем)
                                case SipCallStatus.CanceledByCaller:
                                    // ReSharper disable once MethodHasAsyncOverload
                                    _logger.LogInformation("Вызов {sipCallId} завершен пользователем.", statusItem.TalkSipCallId);
                                    // The session is only told to cancel and stays registered. Its
                                    // removal is left to its end event.
                                    session.Cancel();
                                    break;
                                // Кто-то другой принял звонок, и бизнес вызов прервала платформа
                                case SipCallStatus.CanceledByPlatform:
                                {
                                    // TryRemove decides who owns the cleanup. If the end handler
                                    // already removed the session, it is neither rejected nor
                                    // disposed a second time here.
                                    if (_sessions.TryRemove(statusItem.TalkSipCallId, out var removedSession))
                                    {
                                        removedSession.SipCall.RejectCall(RejectCallStatus.RejectByUser);
                                        removedSession.Dispose();
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the loop goes on, so one failed round does not stop later
                // cancellations.
                _logger.LogError(ex, "Ошибка в процессе автоматической отмены исходящих вызовов");
            }

            // The one-second pause follows every round, including rounds that failed or found
            // nothing.
            await Task.Delay(_cancellationOutgoingCallsDelay);
        }
    }

    /// <summary>
    /// Asks the shared client for the statuses of the given ids. Only CanceledByCaller and
    /// CanceledByPlatform entries are returned. If the request fails, the error is logged and an
    /// empty array is returned, so that round cancels nothing.
    /// </summary>
    private async Task<SipCallStatusItem[]> GetCancelled(string[] talkSipCallIds)
    {
        var getStatusResult = await _commonRegistrationServiceClient.GetStatuses(talkSipCallIds);
        if (getStatusResult.IsSuccessful)
        {
            return getStatusResult.Response.Calls
                                  .Where(x => x.Status is SipCallStatus.CanceledByCaller or SipCallStatus.CanceledByPlatform)
                                  .ToArray();
        }

        _logger.LogInformation(
            "Не удалось получить информацию по статусам исходящих звонков. Ошибка {errorMessage}. Код: {errorCode}",
            getStatusResult.Error?.ErrorMessage,
            getStatusResult.StatusCode);

        return Array.Empty<SipCallStatusItem>();
    }

    protected readonly IRegistrationServiceApiClientFactory _registrationServiceApiClientFactory;

    private readonly SipAdapterConfiguration _sipAdapterConfiguration;
    private readonly ICertificateManager _certificateManager;
    private readonly ILogger<ConferenceBridgeService> _logger;

    /// <summary>
    /// Registry of live bridge sessions keyed by call id. It is shared by the request methods, the
    /// end handler, the gauges and the polling loop, so it needs a concurrent dictionary.
    /// </summary>
    private readonly ConcurrentDictionary<string, SipToConferenceBridgeSession> _sessions = new ConcurrentDictionary<string, SipToConferenceBridgeSession>();
    private readonly TimeSpan _waitParticipantsOnJoinTimeout;
    private readonly SipCallDebugConfig? _sipCallDebugConfig;
    private readonly IDdosProtection _ddosProtection;
    private readonly Task _cancellationOutgoingCallsTask;
    private readonly string _conferenceRegion;
    private readonly IRegistrationServiceApiClient _commonRegistrationServiceClient;
    /// <summary>
    /// Pause between two polling rounds of the cancellation loop.
    /// </summary>
    private readonly TimeSpan _cancellationOutgoingCallsDelay = TimeSpan.FromSeconds(1);
    /// <summary>
    /// Stop flag for the polling loop. Only Dispose sets it.
    /// </summary>
    private bool _disposed;
}
