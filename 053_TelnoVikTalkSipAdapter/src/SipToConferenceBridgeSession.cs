/*
 * Bridges one SIP call into a conference and tears both down together. A caller passes an
 * IConference to IncomingSipCallJoinToConference, which connects the conference with the call's
 * negotiated audio format and then opens the SIP connection. On failure it asks the registration
 * service to cancel the call. EndSession raises OnBridgeSessionEnd, and InitConferenceConnection
 * subscribes a handler to that event which disposes the conference. A SIP hangup also reaches
 * EndSession. When the conference reports one participant or fewer, both the SIP call and the
 * conference are disposed.
 */
using Microsoft.Extensions.Logging;
using SIPSorceryMedia.Abstractions;

using TelnoVik.Talk.ConferenceTools.Conference;
using TelnoVik.Talk.Sip.Common.Codecs;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelnoVik.Talk.SipAdapter;

internal class SipToConferenceBridgeSession : IDisposable
{
    /// <summary>
    /// The hangup handler is attached here, so a hangup at any point, even before joining, runs
    /// EndSession.
    /// </summary>
    public SipToConferenceBridgeSession(
        ISipCall sipCall,
        IRegistrationServiceApiClient callApiClient,
        TimeSpan waitParticipantsOnJoinTimeout,
        ILogger contextLogger)
    {
        CallId = sipCall.CallId;
        _sipCall = sipCall;

        _callApiClient = callApiClient;
        _waitParticipantsOnJoinTimeout = waitParticipantsOnJoinTimeout;

        _contextLogger = contextLogger;
        _sipCall.OnHangup += SipCallOnHungup;
    }

    public bool IsActive => _sipCall.IsCallActive;
    public Dictionary<string, object?> SipCallAttributes => _sipCall.Attributes;
    public string CallId { get; }

    public virtual bool IsIncomingCall => true;

    public ISipCall SipCall => _sipCall;

    /// <summary>
    /// Returns true only when the conference connect and then the SIP connection both succeed.
    /// _conference is set first because InitConferenceConnection dereferences it.
    /// </summary>
    public async Task<bool> IncomingSipCallJoinToConference(IConference conference)
    {
        var joinResult = false;

        _conference = conference;
        // The proxy receives EndSession as its callback, so the proxy can end the whole bridge.
        _conferenceChannelProxy = new ConferenceChannelProxy(_sipCall, conference, EndSession);

        try
        {
            // AudioFormat must already be negotiated; if it is null, .Value throws
            // InvalidOperationException, which the general catch handles.
            await InitConferenceConnection(_sipCall.SipCodecsInformation.AudioFormat!.Value);
            _contextLogger.LogInformation("Подключились к конференции");

            if (!await _sipCall.CreateConnection())
            {
                _contextLogger.LogInformation("Не удалось установить соединение к SIP");

                NotifyCallCanceled("Не удалось установить соединение к SIP");
                await EndSession();
                return false;
            }

            joinResult = true;

            _contextLogger.LogInformation("Подключились к SIP");
        }
        catch (WaitParticipantsOnJoinTimeoutException ex)
        {
            // A join timeout is logged and reported to the registration service, and the method
            // returns false without calling EndSession.
            ex.WriteToLog(_contextLogger);
            NotifyCallCanceled(ex.Message);
        }
        catch (Exception ex)
        {
            NotifyCallCanceled(ex.Message);
            _contextLogger.LogError(ex, "Не смогли подключиться к конференции.");
            await EndSession();
        }

        return joinResult;
    }

    /// <summary>
    /// Cancelling is the same as disposing: the conference and the SIP call are released directly,
    /// without raising OnBridgeSessionEnd.
    /// </summary>
    public void Cancel()
    {
        Dispose();
    }

    /// <summary>
    /// Errors from the cancel request are logged as warnings and swallowed, so reporting a
    /// cancellation never throws back into the caller.
    /// </summary>
    private async Task NotifyCallCanceled(string cancellErrorMessage)
    {
        try
        {
            _contextLogger.LogInformation("Отмена звонка: {cancellErrorMessage}", cancellErrorMessage);
            await _callApiClient.CancelSipCall(CallId);
        }
        catch (Exception ex)
        {
            _contextLogger.LogWarning(ex, "Ошибка при отправке запроса отмены звонка");
        }
    }

    /// <summary>
    /// Both handlers are attached only after Connect completes. If Connect throws, neither is
    /// subscribed, and EndSession then disposes nothing through OnBridgeSessionEnd.
    /// </summary>
    private async Task InitConferenceConnection(AudioFormat audioFormat)
    {
        await _conference.Connect(audioFormat, _waitParticipantsOnJoinTimeout);
        OnBridgeSessionEnd += Conference_OnBridgeSessionEnd;
        _conference.OnChangeCountOfParticipants += Conference_OnChangeCountOfParticipants;
    }

    public void Dispose()
    {
        _conference?.DisposeAsync();
        _sipCall.Dispose();
    }

    public event OnBridgeSessionEnd? OnBridgeSessionEnd;

    private void Conference_OnChangeCountOfParticipants(IConference conference)
    {
        // For example, when the count drops from 2 to 1, the call and the conference are both
        // disposed.
        if (conference.GetParticipants().Length <= 1)
        {
            _contextLogger.LogInformation("В конференции не осталось участников. Вызов завершен.");
            _sipCall.Dispose();
            conference.DisposeAsync();
        }
    }

    private async Task Conference_OnBridgeSessionEnd(SipToConferenceBridgeSession bridgesession)
    {
        // The guard covers sessions whose conference was never assigned.
        if (_conference == null) return;
        await _conference.DisposeAsync();
    }

    /// <summary>
    /// With incompatible codecs, only the SIP call is disposed, because no conference connection
    /// exists yet.
    /// </summary>
    protected async Task SipCallOnConnected(SipCodecsInformation information)
    {
        if (information.IsIncorrect)
        {
            _contextLogger.LogInformation("Не удалось найти общих кодеков");
            _sipCall.Dispose();
            return;
        }

        try
        {
            await InitConferenceConnection(information.AudioFormat!.Value);
            LogCodecs();
        }
        catch (WaitParticipantsOnJoinTimeoutException ex)
        {
            ex.WriteToLog(_contextLogger);
        }
        catch (Exception ex)
        {
            _contextLogger.LogError(ex, "При подключении к конференции возникла ошибка");
            await EndSession();
        }
    }

    private async Task SipCallOnHungup()
    {
        await EndSession();
    }

    protected async Task EndSession()
    {
        _contextLogger.LogInformation("Завершение вызова");
        // The event is copied to a local so that an unsubscribe between the null check and the
        // invoke cannot null it.
        var handler = OnBridgeSessionEnd;
        if (handler != null)
            await handler.Invoke(this);
    }

    private void LogCodecs()
    {
        _contextLogger.LogDebug("Аудио кодек для сессии {sessionId} - {audioFormat}",
            CallId,
            _sipCall.SipCodecsInformation.AudioFormat?.FormatName);

        // Audio-only sessions have no video formats to report.
        if (_sipCall.SipCodecsInformation.IsOnlyAudio)
        {
            return;
        }

        _contextLogger.LogDebug("Видео кодек для сессии {sessionId} - {videoFormat}",
            CallId,
            _sipCall.SipCodecsInformation.VideoFormat?.VideoFormat.FormatName);

        _contextLogger.LogDebug("Видео кодек для слайдов для сессии {sessionId} - {videoFormat}",
            CallId,
            _sipCall.SipCodecsInformation.SlidesVideoFormat?.VideoFormat.FormatName);
    }

    protected readonly ISipCall _sipCall;
    protected readonly IRegistrationServiceApiClient _callApiClient;
    private readonly TimeSpan _waitParticipantsOnJoinTimeout;
    protected IConference? _conference;
    protected readonly ILogger _contextLogger;
    protected ConferenceChannelProxy? _conferenceChannelProxy;
}
