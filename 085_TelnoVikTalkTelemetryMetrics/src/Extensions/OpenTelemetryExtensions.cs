/*
 * Wires OpenTelemetry metrics and logs from the Telemetry configuration section.
 * ConfigureTalkExporters adds an OTLP exporter and a Prometheus exporter, each only when its
 * Enabled flag is true, and always subscribes to the application meter. ConfigureTalkLogging does
 * nothing unless Otlp.EnableLogs is true; otherwise it replaces earlier logging providers with an
 * OTLP log exporter. Both paths tag telemetry with resource attributes from
 * CreateResourceAttributes. Both use the same protocol parsing and API-key header.
 */
using System.Diagnostics.Metrics;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using OpenTelemetry;
using OpenTelemetry.Exporter;
using OpenTelemetry.Logs;
using OpenTelemetry.Metrics;
using OpenTelemetry.Resources;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.TelemetryMetrics.Configuration;

namespace TelnoVik.Talk.TelemetryMetrics.Extensions;

public static class OpenTelemetryExtensions
{
    /// <summary>
    /// The "*" wildcard subscribes the provider to every Meter in the process, not just the
    /// application meter.
    /// </summary>
    public static MeterProviderBuilder AddAllAvailableMetrics(this MeterProviderBuilder builder)
    {
        return builder.AddMeter("*");
    }

    public static MeterProviderBuilder ConfigureTalkExporters(this MeterProviderBuilder builder,
                                                              IConfiguration configuration,
                                                              IServiceCollection serviceCollection)
    {
        // The section is re-read here rather than taken from registered options, so it reflects
        // configuration as it stands when the builder is set up.
        var config = GetTelemetryConfiguration(configuration);

        if (ShouldConfigureOtlp(config))
        {
            // For example, an IntervalMs of 0 or a missing value gives 60000 ms, and 15000 stays
            // 15000.
            var interval = config.Otlp.IntervalMs == 0 ? DefaultExportIntervalMs : config.Otlp.IntervalMs;
            var exporterProtocol = ParseProtocol(config.Otlp.Protocol);
            builder = builder.AddOtlpExporter((options, readerOptions) =>
            {
                options.Protocol = exporterProtocol;
                // Endpoint must be an absolute URI whenever OTLP is enabled; new Uri throws on
                // null or a relative string when the options are applied.
                options.Endpoint = new Uri(config.Otlp.Endpoint);
                options.Headers = GetHeaders(exporterProtocol, config.Otlp.ApiKey);
                options.ExportProcessorType = ExportProcessorType.Batch;
                readerOptions.PeriodicExportingMetricReaderOptions = new PeriodicExportingMetricReaderOptions {ExportIntervalMilliseconds = interval};
            }).AddDefaultResource(config);
        }

        if (ShouldConfigurePrometheus(config))
        {
            // AddPrometheusServer skips starting the metric server under the functional tests
            // runner, but the exporter below is still added.
            serviceCollection.AddPrometheusServer(config.Prometheus.Port);
            builder = builder.AddPrometheusExporter().AddDefaultResource(config);
        }

        // This name matches the one TalkMeterFactory gives its Meter, including the "Application"
        // fallback, so instruments created there are collected; config may be null here when the
        // section is missing.
        builder = builder.AddMeter(string.IsNullOrEmpty(config?.Prefix) ? "Application" : config.Prefix);

        return builder;
    }

    public static OpenTelemetryBuilder ConfigureTalkLogging(this OpenTelemetryBuilder openTelemetryBuilder,
                                                            IConfiguration configuration,
                                                            IServiceCollection serviceCollection)
    {
        var config = GetTelemetryConfiguration(configuration);

        if (!ShouldConfigureOtlpLogs(config))
            return openTelemetryBuilder;

        // ClearProviders removes logging providers registered before this call, so logs go through
        // the OpenTelemetry provider added below.
        serviceCollection.AddLogging(x => { x.ClearProviders(); });

        var exporterProtocol = ParseProtocol(config?.Otlp?.Protocol);

        Dictionary<string, object?>? extendedParams = null;
        // When ElkIndex is set, it is sent as an extra "elk-index" resource attribute on log
        // records only, not on metrics.
        if (!string.IsNullOrEmpty(config?.Otlp?.ElkIndex))
            extendedParams = new Dictionary<string, object?>
                             {
                                 ["elk-index"] = config.Otlp.ElkIndex
                             };

        return openTelemetryBuilder.WithLogging(builder =>
        {
            builder.AddOtlpExporter((options, processorOptions) =>
            {
                options.Protocol = exporterProtocol;
                // Logs use LogsEndpoint, not Endpoint, and it must hold an absolute URI when
                // EnableLogs is true.
                options.Endpoint = new Uri(config!.Otlp!.LogsEndpoint!);
                options.Headers = GetHeaders(exporterProtocol, config.Otlp.ApiKey);
                options.ExportProcessorType = ExportProcessorType.Batch;
                // Batch is set on both the exporter options and the processor options, so both
                // settings agree.
                processorOptions.ExportProcessorType = ExportProcessorType.Batch;
            }).SetResourceBuilder(ResourceBuilder.CreateDefault().AddAttributes(CreateResourceAttributes(config!, extendedParams)));
        });
    }

    private static MeterProviderBuilder AddDefaultResource(this MeterProviderBuilder meterProviderBuilder, TelemetryConfiguration config)
    {
        return meterProviderBuilder.SetResourceBuilder(ResourceBuilder.CreateDefault().AddAttributes(CreateResourceAttributes(config!)));
    }

    private static Dictionary<string, object?> CreateResourceAttributes(TelemetryConfiguration config, Dictionary<string, object?>? extended = null)
    {
        // For example, with no Instance configured, the machine name becomes the instance
        // attribute.
        var hostName = string.IsNullOrEmpty(config!.Instance) ? Environment.MachineName : config.Instance;
        // Each Otlp.Environment value takes precedence over the matching top-level setting, and a
        // value may still end up null when both are absent.
        var attributes = new Dictionary<string, object?>
                         {
                             ["project"] = config.Otlp?.Environment?.ProjectName ?? config.ProjectName,
                             ["subproject"] = config.Otlp?.Environment?.SubProjectName ?? config.SubProjectName,
                             ["application"] = config.Otlp?.Environment?.ServiceName ?? config.ServiceName,
                             ["environment"] = config.Otlp?.Environment?.Environment ?? config.Environment,
                             ["instance"] = hostName
                         };
        if (extended == null) return attributes;
        // Extended entries overwrite built-in attributes with the same key.
        foreach (var key in extended.Keys)
            attributes[key] = extended[key];
        return attributes;
    }

    private static string GetHeaders(OtlpExportProtocol protocol, string? apiKey)
    {
        // Header names are lowercased for gRPC, where metadata keys must be lowercase; the key
        // value is kept as given.
        if (protocol == OtlpExportProtocol.Grpc)
            return $"x-kontur-apikey={apiKey}";
        return $"X-Kontur-Apikey={apiKey}";
    }

    private static TelemetryConfiguration GetTelemetryConfiguration(IConfiguration configuration)
    {
        // Get returns null when the section is absent; the ! only silences the compiler, which is
        // why the Should* checks accept null.
        return configuration.GetSection("Telemetry").Get<TelemetryConfiguration>()!;
    }

    private static OtlpExportProtocol ParseProtocol(string? protocol)
    {
        // Matching ignores case, so "HttpProtobuf" selects HTTP/protobuf, while null, empty or any
        // unknown value falls back to gRPC.
        return protocol?.ToLower() switch
               {
                   "grpc" => OtlpExportProtocol.Grpc,
                   "httpprotobuf" => OtlpExportProtocol.HttpProtobuf,
                   _ => OtlpExportProtocol.Grpc
               };
    }

    private static bool ShouldConfigureOtlp(TelemetryConfiguration? config)
    {
        if (config == null)
            return false;
        // Comparing with true treats a missing Otlp block the same as Enabled = false.
        return config.Otlp?.Enabled == true;
    }

    private static bool ShouldConfigureOtlpLogs(TelemetryConfiguration? config)
    {
        if (config == null)
            return false;
        return config.Otlp?.EnableLogs == true;
    }

    private static bool ShouldConfigurePrometheus(TelemetryConfiguration? config)
    {
        if (config == null)
            return false;
        return config.Prometheus?.Enabled == true;
    }

    /// <summary>
    /// Used when IntervalMs is zero.
    /// </summary>
    private static readonly int DefaultExportIntervalMs = 60000;
}

public static class TelemetryConfigurationExtension
{
    /// <summary>
    /// Binds the TelemetryConfiguration options to the same "Telemetry" section that the builder
    /// extensions read directly.
    /// </summary>
    public static IServiceCollection AddTelemetrySettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<TelemetryConfiguration>(configuration, "Telemetry");
    }
}
