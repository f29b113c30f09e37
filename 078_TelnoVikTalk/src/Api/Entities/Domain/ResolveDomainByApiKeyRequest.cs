/*
 * Request that carries the API key used to resolve a domain.
 */
namespace TelnoVik.Talk.Api.Entities.Domain;

public class ResolveDomainByApiKeyRequest
{
    public string? ApiKey { get; init; }
}
