// TelnoVik.LIT.KELite.Core.Settings: the core's settings, kept in KELiteCore.settings.xml of the program's settings folder
// (ApplicationLocation.ConfigurationLocation.CoreSettingFile): the database, the document files, the connection (proxy
// and timeout), auto-update, the addresses of the outside services, and the switches the program reads.
using System;
using System.Threading;
using TelnoVik.LIT.KELite.Core.Files;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoExport;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoFns;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoIon;
using TelnoVik.LIT.KELite.Core.Service.WebTransport;
using TelnoVik.LIT.KELite.Core.Services;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.DBSettings.Factories;

namespace TelnoVik.LIT.KELite.Core.Settings
{
    /// <summary>How the program connects to the web services.</summary>
    public interface IConnectionSetting
    {
        ProxySettings Proxy { get; }
        AdvancedConnectionSettings Advanced { get; }
    }

    public interface IKELiteCoreSettings : IConnectionSetting
    {
        DbSetting MsSqlDbSetting { get; }
        FileStorageSettings FileStorageSettings { get; }
        AutoUpdateSettings AutoUpdateSettings { get; }
        ServicesSettings Services { get; }
        bool FssCertificatesAutoAssignEnabled { get; }
        bool DeleteFilesAfterAddingInKELite { get; }
        /// <summary>Whether an account may delete documents kept only here; the accounts' opportunities set it.</summary>
        bool KELiteAllowToDeleteLocalDC { get; set; }
        /// <summary>The watched folders of tax reports and of information requests, and the export folder (each works under its licence only).</summary>
        AutoFnsSettings AutoFns { get; }
        AutoIonSettings AutoIon { get; }
        AutoExportSettings AutoExport { get; }
    }

    public class KELiteCoreSettings : IKELiteCoreSettings
    {
        public DbSetting MsSqlDbSetting { get; set; }
        public FileStorageSettings FileStorageSettings { get; set; }
        public AutoUpdateSettings AutoUpdateSettings { get; set; }
        public ServicesSettings Services { get; set; }
        public ProxySettings Proxy { get; set; }
        public AdvancedConnectionSettings Advanced { get; set; }
        public bool FssCertificatesAutoAssignEnabled { get; set; }
        public bool DeleteFilesAfterAddingInKELite { get; set; }
        public bool KELiteAllowToDeleteLocalDC { get; set; }
        public AutoFnsSettings AutoFns { get; set; }
        public AutoIonSettings AutoIon { get; set; }
        public AutoExportSettings AutoExport { get; set; }
    }

    public class ProxySettings
    {
        public ProxyMode Mode { get; set; } = ProxyMode.System;
        public string Address { get; set; }
        public int Port { get; set; }
        public bool BypassOnLocal { get; set; }
        public bool UseAuthentication { get; set; }
        public string UserName { get; set; }
        /// <summary>The password as IDBPasswordService.Encode made it.</summary>
        public string EncodedPassword { get; set; }

        public void CopyFrom(ProxySettings other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            Mode = other.Mode;
            Address = other.Address;
            Port = other.Port;
            BypassOnLocal = other.BypassOnLocal;
            UseAuthentication = other.UseAuthentication;
            UserName = other.UserName;
            EncodedPassword = other.EncodedPassword;
        }
    }

    public class AdvancedConnectionSettings
    {
        /// <summary>Milliseconds a request to a web service may take.</summary>
        public int Timeout { get; set; } = 120000;
    }

    public class AutoUpdateSettings
    {
        public bool AutoUpdateEnabled { get; set; } = true;

        /// <summary>The default update server: the address its versions list is under.</summary>
        public string DefaultServerUrl { get; set; }
    }

    public interface IKELiteCoreSettingsProvider
    {
        IKELiteCoreSettings Settings { get; }
        void Save();
    }

    /// <summary>The core settings file; a missing or broken file gives the defaults and is written with them.</summary>
    public class KELiteCoreSettingsProvider : SettingsProvider<KELiteCoreSettings>, IKELiteCoreSettingsProvider
    {
        private static readonly Lazy<KELiteCoreSettingsProvider> instance = new Lazy<KELiteCoreSettingsProvider>(
            () => new KELiteCoreSettingsProvider(ApplicationLocation.ConfigurationLocation, ApplicationLocation.DataDefaultLocation),
            LazyThreadSafetyMode.ExecutionAndPublication);

        private readonly IApplicationDataLocation dataLocation;

        public KELiteCoreSettingsProvider(IApplicationConfigurationLocation configurationLocation, IApplicationDataLocation dataLocation)
            : base(configurationLocation.CoreSettingFile.GetPath(), true)
        {
            this.dataLocation = dataLocation ?? throw new ArgumentNullException(nameof(dataLocation));
        }

        /// <summary>The settings of the program's own settings folder.</summary>
        public static KELiteCoreSettingsProvider Instance => instance.Value;

        IKELiteCoreSettings IKELiteCoreSettingsProvider.Settings => Settings;

        protected override KELiteCoreSettings GetDefault() => new KELiteCoreSettings();

        /// <summary>Sections an older file lacks get their defaults; the database is the local file of the data folder.</summary>
        protected override void Correct(KELiteCoreSettings loaded)
        {
            if (loaded.MsSqlDbSetting == null)
                loaded.MsSqlDbSetting = new DbSettingFactory(dataLocation).CreateMsSqlDbSettingFor(ServerTypes.MsSqlce);
            if (loaded.FileStorageSettings == null)
                loaded.FileStorageSettings = new FileStorageSettings();
            if (string.IsNullOrEmpty(loaded.FileStorageSettings.Location))
                loaded.FileStorageSettings.Location = dataLocation.FileStorageDirectory.ToString();
            if (loaded.AutoUpdateSettings == null)
                loaded.AutoUpdateSettings = new AutoUpdateSettings();
            if (loaded.Services == null)
                loaded.Services = new ServicesSettings();
            if (loaded.Proxy == null)
                loaded.Proxy = new ProxySettings();
            if (loaded.Advanced == null)
                loaded.Advanced = new AdvancedConnectionSettings();
            if (loaded.AutoFns == null)
                loaded.AutoFns = new AutoFnsSettings();
            if (loaded.AutoIon == null)
                loaded.AutoIon = new AutoIonSettings();
            if (loaded.AutoExport == null)
                loaded.AutoExport = new AutoExportSettings();
        }
    }
}
