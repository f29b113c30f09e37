/*
 * Hosted service that starts and stops the gateway. It brings up the SIP server, then the WebRTC
 * server, then the HTTP API and a process metrics monitor, and disposes the servers on shutdown.
 * The constructor routes SIPSorcery's logging into the host's logger factory and hooks
 * process-wide handlers for unhandled and unobserved exceptions.
 */
using System.Runtime;

using Backyard.Telemetry;
using Backyard.Telemetry.System;

using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using SIPSorcery;

using Serilog;

using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Common.WebRtc.Logs;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.SipGateway.Api;

using Vostok.Metrics.System.Process;

namespace TelnoVik.Talk.SipGateway;

internal class SipGatewayService: IHostedService, IDisposable
{
    public SipGatewayService(
        ILogger<SipGatewayService> logger, ISipServer sipServer, IWebRtcServer webRtcServer, ILoggerFactory loggerFactory,
        ISipGatewayApiServer apiServer, ITelemetryClient telemetryClient, INetworkEndpointResolver endpointResolver)
    {
        // Process metrics are collected every 10 seconds once the monitor is started in
        // StartAsync.
        _processMonitor = new(telemetryClient, new CurrentProcessMetricsCollector(), Options.Create(new SystemTelemetryModuleConfiguration()
        {
            ProcessMetricsCollectionPeriod = TimeSpan.FromSeconds(10)
        }));

        _logger = logger;
        _sipServer = sipServer;
        _webRtcServer = webRtcServer;
        _apiServer = apiServer;
        _endpointResolver = endpointResolver;
        LogFactory.Set(new SIPSorceryLoggerFactory(loggerFactory));
        ConfigureErrorHandling();
    }

    public void Dispose()
    {
        _sipServer.DisposeAsync();
        _webRtcServer.DisposeAsync();
        _apiServer.Dispose();
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("IsServerGC: {isServerGC}", GCSettings.IsServerGC);
        _logger.LogInformation("GC Mode: {latencyMode}", GCSettings.LatencyMode);
        // Order matters here. If the SIP server fails, nothing else is started; if the WebRTC
        // server fails, the SIP server is disposed again. In both cases the method returns
        // normally, so the host keeps running.
        if (!await _sipServer.Start())
        {
            _logger.LogError("Не удалось запустить SipServer");
            return;
        }

        if (!await _webRtcServer.Start())
        {
            _logger.LogError("Не удалось запустить WebRtcServer");
            await _sipServer.DisposeAsync();
            return;
        }

        _apiServer.Run();
        _processMonitor.Start();
        // An empty argument is passed, and an empty or null result is only logged as a warning; it
        // does not stop start-up.
        var endpoint = await _endpointResolver.ResolveIpOrHostNameEndpoint(string.Empty);
        if (string.IsNullOrEmpty(endpoint))
        {
            _logger.LogWarning("Не удалось получить имя сервера от стан");
        }
        else
        {
            _logger.LogInformation("server endpoint {serverEndpoint}", endpoint);
        }
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        _processMonitor.Stop();
        await _sipServer.DisposeAsync();
        await _webRtcServer.DisposeAsync();
        // Log.CloseAndFlush runs last, after both servers are disposed.
        Log.CloseAndFlush();
    }

    private void ConfigureErrorHandling()
    {
        // An unhandled exception is logged, then the gateway is stopped synchronously by blocking
        // on StopAsync inside the handler.
        AppDomain.CurrentDomain.UnhandledException += (sender, eventArgs) =>
        {
            var exception = eventArgs.ExceptionObject as Exception;
            _logger.LogError(exception, "Возникла не обработанная ошибка приложения {errorMessage}", exception?.Message);
            StopAsync(CancellationToken.None).Wait();
        };
        // Unobserved task exceptions are logged at information level and marked observed, so the
        // runtime does not escalate them.
        TaskScheduler.UnobservedTaskException += (sender, eventArgs) =>
        {
            _logger.LogInformation(eventArgs.Exception, "Возникла не обработанная ошибка приложения от {senderType} message = {errorMessage}", sender?.GetType().Name, eventArgs.Exception.Message);
            eventArgs.SetObserved();
        };
    }

    private readonly Backyard.Telemetry.System.ProcessMonitor _processMonitor;
    private readonly ISipGatewayApiServer _apiServer;
    private readonly INetworkEndpointResolver _endpointResolver;
    private readonly ILogger<SipGatewayService> _logger;
    private readonly ISipServer _sipServer;
    private readonly IWebRtcServer _webRtcServer;
}
