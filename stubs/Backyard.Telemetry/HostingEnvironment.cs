// Stand-in for Backyard.Telemetry.HostingEnvironment (not served by any registry): the environment a metric is
// reported under; 088 ToBackyardHostingEnvironment maps the host's environment name onto it.
namespace Backyard.Telemetry;

public enum HostingEnvironment
{
    Development,
    Staging,
    Production
}
