/*
 * Builds the program's real container against a throwaway folder tree so tests can run the core
 * without touching the usual locations. The constructor writes the XML settings file into the
 * Config folder, builds the settings provider and the container from the Config, Data and Logs
 * folders, and then runs the database updates with the database setting read back from that file.
 * Dispose disposes the container first and then deletes the whole tree.
 */
using System;
using System.IO;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;

namespace Tests.KELiteCore
{
    /// <summary>
    /// The program's container on folders of its own under the temporary folder: the core's settings file naming a
    /// temporary SQLite database (and the reporting service, when given), the database prepared as the start does.
    /// </summary>
    public sealed class TemporaryCore : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form gives each instance its own folder, so instances never share
        /// settings or database files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "kelite-" + Guid.NewGuid().ToString("N"));

        public TemporaryCore(Uri reportingService = null)
        {
            var configuration = new ApplicationConfigurationLocation(Path.Combine(root, "Config"));
            var data = new ApplicationDataLocation(Path.Combine(root, "Data"));
            // DatabaseFile can be used here because root is set by its field initializer before
            // the constructor body runs. When no reporting service is given, the Services element
            // is left out entirely.
            File.WriteAllText(configuration.CoreSettingFile.GetPath(),
                              $@"<?xml version=""1.0"" encoding=""utf-8""?>
<KELiteCoreSettings>
  <MsSqlDbSetting><ServerType>MsSqlce</ServerType><DataSource>{DatabaseFile}</DataSource></MsSqlDbSetting>
  {(reportingService == null ? "" : $"<Services><ReportingUrl>{reportingService}</ReportingUrl></Services>")}
  <Proxy><Mode>NoProxy</Mode></Proxy>
</KELiteCoreSettings>");
            SettingsProvider = new KELiteCoreSettingsProvider(configuration, data);
            Container = KELiteContainerConfigurator.Create(SettingsProvider, configuration, data, new ApplicationLogsLocation(Path.Combine(root, "Logs")));
            UpdatesRunner.Run(null, true, SettingsProvider.Settings.MsSqlDbSetting);
        }

        public Container Container { get; }
        public KELiteCoreSettingsProvider SettingsProvider { get; }
        public string DatabaseFile => Path.Combine(root, "Data", "KELite.sdf");

        public void Dispose()
        {
            Container.Dispose();
            // The existence check keeps Dispose from throwing when the tree is already gone.
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }
    }
}
