/*
 * Serves gateway statistics to internal clients: the class-level key filter runs before Get, which
 * logs and returns the handler's snapshot as JSON.
 */
using Microsoft.AspNetCore.Mvc;

using TelnoVik.Talk.SipGateway.Api.Authorization;
using TelnoVik.Talk.SipGateway.Api.Entities;
using TelnoVik.Talk.SipGateway.Api.Handlers;

namespace TelnoVik.Talk.SipGateway.Api.Controllers;

[ApiController]
[Route("[controller]")]
[OnlyTalkInternalClient]
public class StatController : ControllerBase
{
    public StatController(ILogger logger,
                          IStatHandler statHandler
    )
    {
        _logger = logger;
        _statHandler = statHandler;
    }

    [HttpGet]
    public ActionResult<SipGatewayStats> Get()
    {
        _logger.LogDebug("Пришел запрос на получение статистики");
        var stats = _statHandler.GetServerStats();
        // The implicit conversion wraps the object in an ActionResult, producing 200 with the
        // stats as the body.
        return stats;
    }

    private readonly ILogger _logger;
    private readonly IStatHandler _statHandler;
}
