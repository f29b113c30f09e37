/*
 * Produces a domain URL asynchronously from a base address, optionally using a friendly name.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Services;

public interface IDomainUrlGenerator
{
    Task<string> Generate(string baseDomainAddress);

    Task<string> EnsureDomainUrl(string friendlyName, string baseDomainAddress);
}
