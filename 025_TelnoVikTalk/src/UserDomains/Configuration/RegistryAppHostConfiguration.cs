/*
 * Settings object with one init-only Url. null! only silences nullable warnings, so the Url stays
 * null until configuration sets it.
 */
namespace TelnoVik.Talk.UserDomains.Configuration;

public class RegistryAppHostConfiguration
{
    public string Url { get; init; } = null!;
}
