// TelnoVik.LIT.KELite.Core.Service.AutoUpdate: the program's updates: the versions the default update server offers (its
// list "versions" under AutoUpdateSettings/DefaultServerUrl, JSON), the best to update to, and whether the reporting
// service requires the update (the KELite API's need-update flag for the core's version).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using KE.API.Auth.Authenticators;
using KE.API.Auth.Tools;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.WebTransport.Http;
using TelnoVik.LIT.KELite.Core.Settings;

namespace TelnoVik.LIT.KELite.Core.Service.AutoUpdate
{
    public class VersionData
    {
        public Version Version { get; set; }
        public IList<VersionFeature> Features { get; set; } = new List<VersionFeature>();
        /// <summary>The size of the download, as the server words it.</summary>
        public string DownloadSize { get; set; }
        public string DownloadUrl { get; set; }
        public string FullDescriptionUrl { get; set; }
    }

    public class VersionFeature
    {
        public string Description { get; set; }
    }

    public class AutoUpdateInfo
    {
        public AutoUpdateInfo(IList<VersionData> versionsData, VersionData bestVersionToUpdateTo)
        {
            VersionsData = versionsData ?? throw new ArgumentNullException(nameof(versionsData));
            BestVersionToUpdateTo = bestVersionToUpdateTo;
        }

        public IList<VersionData> VersionsData { get; }

        /// <summary>The latest version newer than the core; none when the core is the latest.</summary>
        public VersionData BestVersionToUpdateTo { get; }
    }

    public interface IAutoUpdateService
    {
        /// <summary>What the last look for updates found; none before one.</summary>
        AutoUpdateInfo AutoUpdateInfo { get; }

        /// <summary>Looks for updates at the default update server and tells the checker of them.</summary>
        AutoUpdateInfo CheckForUpdatesUsingDefaultServer();
    }

    public interface IAutoUpdatesChecker
    {
        /// <summary>The reporting service requires the update: what was found of it, and why no versions were found when none were.</summary>
        event Action<AutoUpdateInfo, Exception> KELiteUpdateRequired;

        /// <summary>Asks the service whether the core's version must be updated, and tells KELiteUpdateRequired when it must.</summary>
        bool CheckUpdateRequired(AutoUpdateInfo autoUpdateInfo, Exception versionsError);
    }

    public class AutoUpdatesChecker : IAutoUpdatesChecker
    {
        private readonly IKELiteApiClientWithoutAuthenticationProvider clientProvider;

        public AutoUpdatesChecker(IKELiteApiClientWithoutAuthenticationProvider clientProvider)
        {
            this.clientProvider = clientProvider ?? throw new ArgumentNullException(nameof(clientProvider));
        }

        public event Action<AutoUpdateInfo, Exception> KELiteUpdateRequired;

        public bool CheckUpdateRequired(AutoUpdateInfo autoUpdateInfo, Exception versionsError)
        {
            var required = clientProvider.GetOrCreate(null).V1.NeedUpdateClient.Get(KELiteCore.CoreVersion)?.Flag ?? false;
            if (required)
                KELiteUpdateRequired?.Invoke(autoUpdateInfo, versionsError);
            return required;
        }
    }

    public class AutoUpdateService : IAutoUpdateService
    {
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver {NamingStrategy = new CamelCaseNamingStrategy()},
                Converters = {new VersionConverter()}
            };

        private readonly IKELiteCoreSettingsProvider settingsProvider;
        private readonly IAutoUpdatesChecker autoUpdatesChecker;

        public AutoUpdateService(IKELiteCoreSettingsProvider settingsProvider, IAutoUpdatesChecker autoUpdatesChecker)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            this.autoUpdatesChecker = autoUpdatesChecker ?? throw new ArgumentNullException(nameof(autoUpdatesChecker));
        }

        public AutoUpdateInfo AutoUpdateInfo { get; private set; }

        /// <summary>Versions the server could not give leave the info empty; the service is still asked whether the update is required.</summary>
        public AutoUpdateInfo CheckForUpdatesUsingDefaultServer()
        {
            var settings = settingsProvider.Settings;
            Exception versionsError = null;
            IList<VersionData> versions;
            try
            {
                var server = settings.AutoUpdateSettings.DefaultServerUrl;
                if (string.IsNullOrWhiteSpace(server))
                    throw new InvalidOperationException("Не задан сервер обновлений (AutoUpdateSettings/DefaultServerUrl в настройках ядра)");
                var connector = new HttpConnector(settings, new AuthenticationExceptionDetector(), new EmptyAuthenticator(), null, null) {SuppressUI = true};
                var answer = connector.Invoke(new Uri(new Uri(server.TrimEnd('/') + "/"), "versions"), null, request => request.Accept = "application/json");
                versions = JsonConvert.DeserializeObject<List<VersionData>>(Encoding.UTF8.GetString(answer.Data.ReadAllBytes()), jsonSettings) ?? new List<VersionData>();
            }
            catch (Exception exception)
            {
                log.Error("Не удалось получить список версий с сервера обновлений", exception);
                versionsError = exception;
                versions = new List<VersionData>();
            }
            var best = versions.Where(version => version.Version > KELiteCore.CoreVersion).OrderByDescending(version => version.Version).FirstOrDefault();
            AutoUpdateInfo = new AutoUpdateInfo(versions, best);
            autoUpdatesChecker.CheckUpdateRequired(AutoUpdateInfo, versionsError);
            return AutoUpdateInfo;
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
