/*
 * Groups project, service, environment, endpoint and API key for starting OTLP.
 */
namespace TelnoVik.Talk.Broadcasting.Tasks.Domain;

public record StartOtlpParams(
    string ProjectName,
    string SubProjectName,
    string ServiceName,
    string Environment,
    string Endpoint,
    string ApiKey);
