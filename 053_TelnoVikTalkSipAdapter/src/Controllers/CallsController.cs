/*
 * HTTP API for SIP calls: a status endpoint behind TalkInternalApi and an outgoing-call endpoint
 * behind RegistrationApiKey. OutgoingCall builds PBX connection settings, an OutgoingSipCall and
 * conference join parameters from the request, then hands them to IConferenceBridgeService. A
 * refused registration becomes 400, SipCallRejectedException becomes 486 and any other exception
 * 500, each with a TalkApiError body.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Common.Host;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.Sip.Common.Exceptions;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.SipAdapter.Client.Entities.Request;
using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.SipAdapter.Extensions;
using TelnoVik.Talk.SipAdapter.Authorization;
using TelnoVik.Talk.SipAdapter.Entities;
using TelnoVik.Talk.SipAdapter.Services;
using TelnoVik.Talk.Sip.Common.Telemetry;

namespace TelnoVik.Talk.SipAdapter.Controllers;

[Route("api/[controller]")]
[ApiController]
public class CallsController : ControllerBase
{
    private readonly IConferenceBridgeService _conferenceBridgeService;
    private readonly ILogger<CallsController> _logger;
    private readonly ISipAdapterPbxConfig _sipAdapterPbxConfig;
    private readonly ISipCallsTelemetryService _telemetryService;
    private readonly SipAdapterConfiguration _sipAdapterConfiguration;

    public CallsController(
        ISipAdapterPbxConfig sipAdapterPbxConfig,
        IConferenceBridgeService conferenceBridgeService,
        ISipCallsTelemetryService telemetryService,
        SipAdapterConfiguration sipAdapterConfiguration,
        ILogger<CallsController> logger)
    {
        _logger = logger;
        _sipAdapterPbxConfig = sipAdapterPbxConfig;
        _conferenceBridgeService = conferenceBridgeService;
        _telemetryService = telemetryService;
        _sipAdapterConfiguration = sipAdapterConfiguration;
    }

    /// <summary>
    /// Only logs the query and returns 200 with no body; no call data is reported.
    /// </summary>
    [HttpGet]
    [TalkInternalApi]
    public ActionResult GetCalls()
    {
        _logger.LogInformation("Запрос статуса звонков");
        return Ok();
    }

    [HttpPost("outgoing")]
    [RegistrationApiKey]
    public async Task<IActionResult> OutgoingCall([FromBody] OutgoingSipCallRequest request)
    {
        try
        {
            // Every log line inside the try carries the call's domain, ids, room name and both
            // numbers.
            using var _ = LogTopLevelContextScope.Create(request.CreateLogContext());
            _logger.LogInformation("Исходящий звонок");
            // A PBX fixed in configuration overrides request.PbxSettings; without one, missing
            // request settings throw and end as a 500.
            var pbxConnectionSettings = request.PbxSettings.ToPbxConnectionSettings(_sipAdapterPbxConfig);
            var sipCall = new OutgoingSipCall(request.TalkSipCallId, request.FromSipContact.ToSipContract(), request.ToNumber, pbxConnectionSettings, _telemetryService, _logger);
            var conferenceJoinParams = request.ToConferenceJoinParams(_sipAdapterConfiguration);
            // A false result is an expected refusal, returned as 400 with the service's message
            // rather than raised.
            var (registerOk, errorMessage) = await _conferenceBridgeService.RegisterOutgoingSipCall(sipCall, conferenceJoinParams, _logger);
            if (!registerOk)
                return BadRequestError(errorMessage);

            return Ok();
        }
        catch (SipCallRejectedException e)
        {
            // 486 is the SIP Busy Here code, reused as the HTTP status so callers can tell a
            // rejected call from other failures.
            return StatusCode(486, new TalkApiError { ErrorCode = "SipCallRejected", ErrorMessage = e.Message });
        }
        catch (Exception e)
        {
            // Catches everything else, including failures while building the log scope, settings
            // or call object.
            return ServerError(e, "Ошибка обработки исходящего вызова");
        }
    }

    /// <summary>
    /// Logs the exception at Warning but sends the client only the fixed message.
    /// </summary>
    private ObjectResult ServerError(Exception ex, string errorMessage)
    {
        _logger.LogWarning(ex, errorMessage);
        return StatusCode(500, new TalkApiError { ErrorCode = "UnknownError", ErrorMessage = errorMessage });
    }

    /// <summary>
    /// Logged at Information because a refusal is an expected outcome; the body still uses
    /// ErrorCode UnknownError.
    /// </summary>
    private ObjectResult BadRequestError(string errorMessage)
    {
        _logger.LogInformation(errorMessage);
        return StatusCode(400, new TalkApiError { ErrorCode = "UnknownError", ErrorMessage = errorMessage });
    }
}
