/*
 * Base classes for web hosts. The host base extends TalkHostBase with several additions: a web
 * host using Sentry and the given startup type, request-related Serilog enrichers, controllers
 * from the derived host's assembly, settings registrations and JSON options. Each override calls
 * its base first, so shared host setup runs before the web-specific additions. The startup base
 * adds Swagger outside production. It then builds a pipeline of request logging, exception
 * handling, telemetry, routing, and endpoints for metrics, health checks and controllers.
 */
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

using Serilog;
using Serilog.AspNetCore;
using Serilog.Enrichers.CorrelationId;
using Serilog.Enrichers.Span;

using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Common.Host.Extensions;
using TelnoVik.Talk.Webhooks.Extensions;

using Swashbuckle.AspNetCore.Swagger;

using System.Reflection;
using System.Text.Json.Serialization;
using System.Text.Unicode;

using System.Text.Encodings.Web;
using System.Text.Json;

using Backyard.Modules;
using Backyard.Telemetry.AspNetCore;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.Configuration;

using Prometheus;


namespace TelnoVik.Talk.Common.Host
{
    /// <summary>
    /// TStartup must derive from TalkWebStartupBase and is the type passed to UseStartup.
    /// THostModule needs a parameterless constructor.
    /// </summary>
    public abstract class TalkWebHostBase<TProgram, THostModule, TStartup> : TalkHostBase<TProgram, THostModule>
        where TProgram : class
        where THostModule : IModule, new()
        where TStartup : TalkWebStartupBase
    {
        protected TalkWebHostBase(string[] programArgs)
            : base(programArgs)
        {
        }

        protected override void Setup(IHostBuilder hostBuilder)
        {
            base.Setup(hostBuilder);

            hostBuilder.ConfigureWebHostDefaults(
                webBuilder =>
                {
                    webBuilder
                        .UseConfiguredSentry()
                        .UseStartup<TStartup>();
                }
            );
        }

        protected override void ConfigureSerilog(HostBuilderContext context, LoggerConfiguration configuration)
        {
            base.ConfigureSerilog(context, configuration);

            configuration
                .Enrich.WithCorrelationIdHeader()
                .Enrich.WithClientIp()
                .Enrich.WithRequestHeader("User-Agent")
                .Enrich.WithSpan();
        }

        protected override void ConfigureServices(HostBuilderContext context, IServiceCollection services)
        {
            base.ConfigureServices(context, services);

            // GetType() returns the concrete derived host, so its assembly is added as an
            // application part and its controllers are found.
            var assembly = GetType().Assembly;
            services.AddControllers()
                    .PartManager
                    .ApplicationParts
                    .Add(new AssemblyPart(assembly));

            services
                .AddAuditLogSettings(context.Configuration)
                .AddSecretSettings(context.Configuration)
                .AddWebhookIntegrationSettings(context.Configuration);

            services.AddHealthChecks();

            services.AddControllers()
                .AddJsonOptions(opt =>
                {
                    // Default values such as null, zero or false are left out of serialized
                    // output.
                    opt.JsonSerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault;
                    // Enums are written as camel-case names. When reading, both names and integer
                    // values are accepted.
                    opt.JsonSerializerOptions.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, allowIntegerValues: true));
                    // Basic Latin and Cyrillic characters are written as-is rather than escaped.
                    // Characters outside those ranges are still escaped.
                    opt.JsonSerializerOptions.Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic);
                });
        }
    }

    public abstract class TalkWebStartupBase
    {
        protected string AppName { get; }
        protected IConfiguration Configuration { get; }
        protected IWebHostEnvironment HostingEnvironment { get; }

        protected TalkWebStartupBase(string appName, IConfiguration configuration, IWebHostEnvironment hostingEnvironment)
        {
            AppName = appName;
            Configuration = configuration;
            HostingEnvironment = hostingEnvironment;
        }

        // This method gets called by the runtime. Use this method to add services to the container.
        public virtual void ConfigureServices(IServiceCollection services)
        {
            // Swagger is registered only when IsProductionCustom is false. Schema ids use the full
            // type name, so types with the same name in different namespaces get distinct ids.
            if (!HostingEnvironment.IsProductionCustom())
                services.AddSwaggerGen(c =>
                {
                    c.AddInternalApiKeySecurity();
                    c.CustomSchemaIds(type => type.ToString());
                    c.SupportNonNullableReferenceTypes();
                });
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public virtual void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Request logging is added first so that it wraps everything registered after it.
            app.UseTalkWebApiSerilogRequestLogging();
            if (!HostingEnvironment.IsProductionCustom())
                app.UseMiddleware<SwaggerCacheMiddleware>()
                   .UseSwagger()
                   .UseSwaggerUI(c =>
                   {
                       c.DefaultModelRendering(Swashbuckle.AspNetCore.SwaggerUI.ModelRendering.Model);
                       // A value of -1 hides the models section of the UI, and 1 expands model
                       // schemas one level deep.
                       c.DefaultModelsExpandDepth(-1);
                       c.DefaultModelExpandDepth(1);
                   });
            // The exception middleware comes after Swagger, so exceptions from telemetry, routing
            // or endpoints are caught here, while Swagger requests are served before reaching it.
            app
                .UseMiddleware<Middleware.TalkWebHostExceptionMiddleware>()
                .UseTelemetry()
                .UseRouting()
                .UseEndpoints(endpoints =>
                {
                    // Metrics are exposed only outside production; health checks and controllers
                    // are mapped in every environment.
                    if (!env.IsProductionCustom())
                        endpoints.MapMetrics("/metrics");

                    endpoints.MapTalkHealthChecks();
                    endpoints.MapControllers();
                });
        }
    }
}
