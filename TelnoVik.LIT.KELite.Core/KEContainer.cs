// TelnoVik.LIT.KELite.Core: the program's container, set up once on the program's own folders and settings.
using System;
using System.Threading;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;

namespace TelnoVik.LIT.KELite.Core
{
    /// <summary>
    /// Holds the process-wide container of the core. It is configured with the core settings and
    /// the program's configuration, default data and logs folders.
    /// </summary>
    public static class KEContainer
    {
        /// <summary>
        /// The container is built on the first read of Instance. ExecutionAndPublication makes
        /// concurrent first reads wait for a single build, so the configurator runs once and every
        /// caller shares one container. If the build throws, Lazy keeps the exception and every
        /// later read rethrows it.
        /// </summary>
        private static readonly Lazy<Container> instance = new Lazy<Container>(
            () => KELiteContainerConfigurator.Create(KELiteCoreSettingsProvider.Instance, ApplicationLocation.ConfigurationLocation,
                                                     ApplicationLocation.DataDefaultLocation, ApplicationLocation.LogsLocation),
            LazyThreadSafetyMode.ExecutionAndPublication);

        public static Container Instance => instance.Value;
    }
}
