/*
 * Holds one URL setting, which can be assigned only during initialisation.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Configuration
{
    public class RegistryAppHostConfiguration
    {
        public string Url { get; init; }
    }
}
