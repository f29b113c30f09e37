/*
 * Hosted service that starts and stops the SIP server and the registration process, and collects
 * process metrics every 10 seconds. The constructor routes SIPSorcery logging into the host's
 * logger factory and installs global handlers for unhandled exceptions and unobserved task
 * exceptions. StartAsync starts the SIP server first, and only if it starts are registration and
 * the process monitor started.
 */
using System;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using Backyard.Telemetry;
using Backyard.Telemetry.System;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using SIPSorcery;
using TelnoVik.Talk.Common.WebRtc.Logs;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.SipAdapter.Services;
using Vostok.Metrics.System.Process;

namespace TelnoVik.Talk.SipAdapter;

internal class SipAdapterService : IHostedService, IDisposable
{
    private readonly ISipServer _sipServer;
    private readonly ILogger<SipAdapterService> _logger;
    private readonly ProcessMonitor _processMonitor;
    private readonly ISipAdapterRegistrationProcess _registrationProcess;

    public SipAdapterService(
        ISipServer sipServer,
        ITelemetryClient telemetryClient,
        ILoggerFactory loggerFactory,
        ISipAdapterRegistrationProcess registrationProcess,
        ILogger<SipAdapterService> logger)
    {
        _sipServer = sipServer;
        _logger = logger;
        _registrationProcess = registrationProcess;

        _sipServer = sipServer;
        _processMonitor = new(
            telemetryClient,
            new CurrentProcessMetricsCollector(),
            Options.Create(new SystemTelemetryModuleConfiguration
            {
                ProcessMetricsCollectionPeriod = TimeSpan.FromSeconds(10)
            }));
        LogFactory.Set(new SIPSorceryLoggerFactory(loggerFactory));
        ConfigureErrorHandling();
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        // note: https://docs.microsoft.com/en-us/dotnet/core/runtime-config/garbage-collector#latency-modes
        _logger.LogInformation("IsServerGC: {isServerGC}", GCSettings.IsServerGC);
        _logger.LogInformation("GC Mode: {latencyMode}", GCSettings.LatencyMode);

        // If the server fails to start, the method logs an error and returns without throwing, so
        // registration and process metrics are never started.
        if (!await _sipServer.Start())
        {
            _logger.LogError("Не удалось запустить SipServer");
            return;
        }
        await _registrationProcess.Start();
        _processMonitor.Start();
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        // Registration is disposed before the server, which reverses the start order.
        _registrationProcess.Dispose();
        await _sipServer.DisposeAsync();
    }

    public void Dispose()
    {
        _registrationProcess.Dispose();
        _sipServer.DisposeAsync();
    }

    private void ConfigureErrorHandling()
    {
        AppDomain.CurrentDomain.UnhandledException += (_, eventArgs) =>
        {
            var exception = eventArgs.ExceptionObject as Exception;
            _logger.LogError(exception, "Возникла не обработанная ошибка приложения {errorMessage}", exception?.Message);
            // An unhandled exception blocks this handler until the registration process and the
            // server have been shut down.
            StopAsync(CancellationToken.None).Wait();
        };
        TaskScheduler.UnobservedTaskException += (sender, eventArgs) =>
        {
            _logger.LogInformation(eventArgs.Exception, "Возникла не обработанная ошибка приложения от {senderType} message = {errorMessage}", sender?.GetType().Name, eventArgs.Exception.Message);
            // Marking the exception as observed stops the runtime from escalating it. Such
            // exceptions are logged at information level only.
            eventArgs.SetObserved();
        };
    }
}
