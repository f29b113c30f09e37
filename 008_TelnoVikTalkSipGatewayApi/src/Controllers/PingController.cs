/*
 * GET /Ping has no API key check; it logs at debug level and answers 200 with an empty body.
 */
using Microsoft.AspNetCore.Mvc;

namespace TelnoVik.Talk.SipGateway.Api.Controllers;

[ApiController]
[Route("[controller]")]
public class PingController : ControllerBase
{
    public PingController(ILogger _logger)
    {
        this._logger = _logger;
    }

    [HttpGet]
    public IActionResult Get()
    {
        _logger.LogDebug("ping запрос");
        return Ok();
    }

    private readonly ILogger _logger;
}
