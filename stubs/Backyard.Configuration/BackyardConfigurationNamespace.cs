// Stand-in for Backyard.Configuration (not served by any registry). 062 TalkHostBase writes
// `using Backyard.Configuration;` but calls no member of it (its configuration setup is 088's
// ConfigureAppConfigurationCustom); this type only makes the namespace exist.
namespace Backyard.Configuration;

internal static class BackyardConfigurationNamespace
{
}
