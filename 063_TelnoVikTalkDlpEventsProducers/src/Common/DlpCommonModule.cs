// Written for the build: the DLP common module was not shipped; 059 (the DLP models) registers no services.
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;

namespace TelnoVik.Talk.Dlp.Common
{
    public class DlpCommonModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
        }
    }
}
