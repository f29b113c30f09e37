/*
 * Drives an outgoing SIP call that is bridged into a conference. OutgoingSipCallJoinToConference
 * must be called first. It stores the conference, builds the channel proxy whose disconnect ends
 * the session, subscribes to connect, reject and ringing-failure events, and then starts dialing.
 * On connect, the telephony API is told the call was answered before base connect handling
 * continues. On a rejection or a ringing failure, the API is asked to reject the call on a
 * background task, and any errors are only logged.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.ConferenceTools.Conference;
using TelnoVik.Talk.Sip.Common.Codecs;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Client;

namespace TelnoVik.Talk.SipAdapter;

internal class OutgoingSipToConferenceBridgeSession : SipToConferenceBridgeSession
{
    private readonly IOutgoingSipCall _outgoingSipCall;
    /// <summary>
    /// Holds whether StartTryingConnection reported success. It is volatile so that event handlers
    /// running on other threads see the latest write.
    /// </summary>
    private volatile bool _ringingStatus;

    public override bool IsIncomingCall => false;
    
    public OutgoingSipToConferenceBridgeSession(
        IOutgoingSipCall outgoingSipCall,
        IRegistrationServiceApiClient callApiClient,
        TimeSpan waitParticipantsOnJoinTimeout,
        ILogger contextLogger
    ) : base(
        outgoingSipCall,
        callApiClient,
        waitParticipantsOnJoinTimeout,
        contextLogger)
    {
        _outgoingSipCall = outgoingSipCall;
    }

    public async Task<(bool Success, string StatusMessage)> OutgoingSipCallJoinToConference(
        IConference conference)
    {
        _conference = conference;
        _conferenceChannelProxy = new ConferenceChannelProxy(
            _outgoingSipCall,
            conference,
            EndSession);

        _outgoingSipCall.OnConnected += SipCallOnConnected;

        _outgoingSipCall.OnRejected += OutgoingSipCallOnRejected;

        _outgoingSipCall.OnRingingFailed += OutgoingSipCallOnRingingFailed;

        // Handlers are attached before dialing starts, so that a connect, reject or ringing
        // failure raised during the attempt reaches them.
        var (result, message, _) = await _outgoingSipCall.StartTryingConnection();
        _ringingStatus = result;
        return (result, message);
    }

    private async Task SipCallOnConnected(SipCodecsInformation information)
    {
        // Answer is started without being awaited, so base connect handling proceeds while the
        // answer API call is still in flight. Its exceptions are caught and logged inside Answer.
        Answer();
        await base.SipCallOnConnected(information);
    }

    private void OutgoingSipCallOnRingingFailed(string message)
    {
        // A reject is sent to the API only if dialing had started successfully; otherwise the
        // ringing failure is ignored.
        if (_ringingStatus)
            Task.Factory.StartNew(async () =>
            {
                try
                {
                    _contextLogger.LogInformation("Отмена звонка с стаусом {statusMessage}", message);
                    await _callApiClient.RejectSipCall(_outgoingSipCall.CallId);
                }
                catch (Exception e)
                {
                    _contextLogger.LogWarning(e, "Ошибка при вызове api cancel");
                }
            });
    }

    private async Task Answer()
    {
        try
        {
            var result = await _callApiClient.AnswerSipCall(_outgoingSipCall.CallId);
            _contextLogger.LogInformation("Успешное получение ответа на вызов sip: {statusCode} {statusMessage}",
                result.StatusCode, result.StatusMessage);
        }
        catch (Exception exception)
        {
            _contextLogger.LogError(exception, "Ошибка при вызове API для ответа на вызов SIP");
        }
    }

    private void OutgoingSipCallOnRejected()
    {
        Task.Factory.StartNew(async () =>
        {
            try
            {
                var result = await _callApiClient.RejectSipCall(_outgoingSipCall.CallId);
                _contextLogger.LogInformation("Вызов reject сервиса телефонии: {statusCode} {statusMessage}", (object)result.StatusCode, result.StatusMessage);
            }
            catch (Exception exception)
            {
                _contextLogger.LogWarning(exception, "Ошибка при вызове api reject");
            }
        });
    }
}
