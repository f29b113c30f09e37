/*
 * Base for a program's host. It builds a generic host with custom configuration, Serilog logging,
 * shared services and the Backyard module THostModule. Build calls CreateHostBuilder, which
 * creates the default builder from the program arguments and passes it to Setup. A derived host
 * can override Setup, ConfigureSerilog or ConfigureServices to change a stage. The static
 * constructor runs once per closed generic type and logs unhandled and unobserved task exceptions
 * through the global Serilog logger, tagged with TProgram.
 */
using Backyard;
using Backyard.Configuration;
using Backyard.Hosting.Microsoft;
using Backyard.Modules;

using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using OpenTelemetry.Metrics;

using Serilog;
using Serilog.Exceptions;
using Serilog.Exceptions.Core;

using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Common.Host.Extensions;
using TelnoVik.Talk.TelemetryMetrics.Extensions;

using Talk.VKS.Serilog.Exceptions.MongoDb.Destructurers;

namespace TelnoVik.Talk.Common.Host;

public abstract class TalkHostBase<TProgram, THostModule>
    where TProgram : class
    where THostModule : IModule, new()
{
    static TalkHostBase()
    {
        AppDomain.CurrentDomain.UnhandledException += (_, eventArgs) =>
        {
            // ExceptionObject need not be an Exception. In that case the cast gives null and only
            // the message is logged.
            var exception = eventArgs.ExceptionObject as Exception;
            Serilog.Log.Logger.ForContext<TProgram>().Error(exception, "Unhandled Exception");
        };
        TaskScheduler.UnobservedTaskException += (_, eventArgs) => { Serilog.Log.Logger.ForContext<TProgram>().Error(eventArgs.Exception, "Unobserved Task Exception"); };
    }

    protected TalkHostBase(string[] programArgs)
    {
        ProgramArgs = programArgs;
    }

    public string[] ProgramArgs { get; }

    public IHost Build()
    {
        return CreateHostBuilder().Build();
    }

    public virtual IHostBuilder CreateHostBuilder()
    {
        var hostBuilder = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder(ProgramArgs);
        Setup(hostBuilder);
        return hostBuilder;
    }

    protected virtual void Setup(IHostBuilder hostBuilder)
    {
        // The default logging providers are cleared. Because writeToProviders is true, Serilog
        // also writes to any ILoggerProvider registered afterwards.
        hostBuilder
            .ConfigureAppConfigurationCustom<TProgram>()
            .ConfigureServices(
                (ctx, services) =>
                {
                    services
                        .AddGraphiteTelemetrySettings(ctx.Configuration, ctx.HostingEnvironment);
                })
            .ConfigureLogging(x => { x.ClearProviders(); })
            .UseSerilog((context, configuration) =>
                        {
                            // Settings from configuration are applied first, and ConfigureSerilog
                            // then adds to the same LoggerConfiguration.
                            configuration.ReadFrom.Configuration(context.Configuration);
                            ConfigureSerilog(context, configuration);
                        }, writeToProviders: true)
            .ConfigureServices(ConfigureServices)
            .UseBackyard<THostModule>()
            .ValidateOnBuild(false)
            .UseConsoleLifetime();
    }

    protected virtual void ConfigureSerilog(HostBuilderContext context, LoggerConfiguration configuration)
    {
        configuration
            .Enrich
            .WithExceptionDetails(
                new DestructuringOptionsBuilder()
                    .WithDefaultDestructurers()
                    .WithDestructurers([new MongoExceptionDestructurer()]));
    }

    protected virtual void ConfigureServices(HostBuilderContext context, IServiceCollection services)
    {
        services
            .AddHttpClient()
            .AddMailerSettings(context.Configuration);

        // A fixed application name lets hosts that share a key store read each other's protected
        // data.
        services
            .AddDataProtection()
            .SetApplicationName("Talk");
        services
            .AddOpenTelemetry()
            .WithMetrics(bs => bs.AddRuntimeInstrumentation())
            .ConfigureTalkLogging(context.Configuration, services);
    }
}
