// Written for the build: the DLP common module was not shipped; it registers the requirement check on the domain settings.
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Dlp.Common.Services;
using TelnoVik.Talk.Platform.UserDomains;

namespace TelnoVik.Talk.Dlp.Common
{
    [DependsOn(typeof(UserDomainsModule))]
    public class DlpCommonModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddSingleton<IDlpRequirementChecker, DlpRequirementChecker>();
        }
    }
}
