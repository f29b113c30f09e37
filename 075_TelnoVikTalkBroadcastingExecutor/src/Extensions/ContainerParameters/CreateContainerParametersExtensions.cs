/*
 * Appends OpenTelemetry exporter settings from StartOtlpParams to a container's environment list,
 * and returns the same parameters object so it can be chained after a ToCreateContainerParameters
 * call.
 */
using System;

using Docker.DotNet.Models;

using TelnoVik.Talk.Broadcasting.Tasks.Domain;

namespace TelnoVik.Talk.Broadcasting.Executors.Extensions.ContainerParameters
{
    public static class CreateContainerParametersExtensions
    {
        public static CreateContainerParameters AddOtlpParameters(this CreateContainerParameters parameters, StartOtlpParams startOtlpParams)
        {
            // Env must already be set. The null-forgiving operator only silences the compiler, so
            // a null list makes this call throw.
            parameters.Env!.Add($"OTEL_EXPORTER_OTLP_ENDPOINT={startOtlpParams.Endpoint}");
            parameters.Env.Add($"OTEL_EXPORTER_API_KEY={startOtlpParams.ApiKey}");
            parameters.Env.Add($"OTEL_EXPORTER_PROJECT_NAME={startOtlpParams.ProjectName}");
            parameters.Env.Add($"OTEL_EXPORTER_ENVIRONMENT_NAME={startOtlpParams.Environment}");
            parameters.Env.Add($"OTEL_EXPORTER_SUBPROJECT_NAME={startOtlpParams.SubProjectName}");
            parameters.Env.Add($"OTEL_EXPORTER_APPLICATION_NAME={startOtlpParams.ServiceName}");

            return parameters;
        }
    }
}
