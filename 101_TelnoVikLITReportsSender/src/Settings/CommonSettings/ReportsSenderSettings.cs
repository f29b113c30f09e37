/*
 * Defines the user's program settings kept in an XML file and the provider that loads them.
 * XmlSerializer reads ReportsSenderSettings under the root element setting. Its constructor sets
 * the defaults, and a property keeps its default when its element is absent from the file.
 * ReportsSenderSettingsProvider binds the generic SettingsProvider to the program's settings file,
 * supplies a fresh default object and, through Correct, repairs loaded values such as a
 * non-positive auto-click pause.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;

namespace TelnoVik.LIT.ReportsSender.Settings.CommonSettings
{
    [XmlRoot("setting")]
    public class ReportsSenderSettings
    {
        [UsedImplicitly]
        //Любые изменения имен единиц настроек в данном классе с обратной стороны приводят к
        //изменению названий настроек в XML файле конфигурации, что приводит к потере предыдущих значений настроек
        //у пользователей: они больше не читаются, соответственно, принимают значения по умолчанию!                
        public ReportsSenderSettings()
        {
            AutoArchiveSettings = new AutoArchiveSettings();
            JobFormAutoClicksSettings = new JobFormAutoClicksSettings();
            MaxSearchResults = 1000;
            ShowRequestFnsNewsForPeriodAction = false;
            CheckBunchesSettings = new CheckBunchesSettings();
            ShowNdsCheckNotification = true;
            // Collections start empty rather than null, so a file without these elements still
            // yields usable empty collections.
            HidenDbSizeNotifications = new List<string>();
            ShowEDOKConnectionForm = true;
            NotificationConfigurations = new HashSet<NotificationConfiguration>();
            QuestionnaireSettings = new QuestionnaireSettings();
            ShowArchiveAd = true;
            ShowKewebMassSendingAd = false;
            PfrMigrationSettings = new PfrMigrationSettings();
        }

        [XmlElement("AutoArchive")]
        public AutoArchiveSettings AutoArchiveSettings { get; set; }

        [XmlElement("JobFormAutoClicks")]
        public JobFormAutoClicksSettings JobFormAutoClicksSettings { get; set; }

        [XmlElement("CheckBunches")]
        public CheckBunchesSettings CheckBunchesSettings { get; set; }

        [XmlElement("maxSearchResults")]
        public int MaxSearchResults { get; set; }

        [XmlElement("showRequestFnsNewsForPeriodAction")]
        public bool ShowRequestFnsNewsForPeriodAction { get; set; }

        [XmlElement("showEDOKConnectionForm")]
        public bool ShowEDOKConnectionForm { get; set; }
        
        [XmlElement("showNdsCheckNotification")]
        public bool ShowNdsCheckNotification { get; set; }

        /// <summary>
        /// Stored as a HidenDbSizeNotifications element with one Item child per string.
        /// </summary>
        [XmlArray("HidenDbSizeNotifications"), XmlArrayItem("Item")]
        public List<string> HidenDbSizeNotifications { get; set; }

        [XmlArray("NotificationConfigurations"), XmlArrayItem("Item")]
        public HashSet<NotificationConfiguration> NotificationConfigurations { get; set; }

        [XmlElement("Questionnaire")]
        public QuestionnaireSettings QuestionnaireSettings { get; set; }

        [XmlElement("ShowArchiveAd")]
        public bool ShowArchiveAd { get; set; }

        [XmlElement("ShowKewebMassSendingAd")]
        public bool ShowKewebMassSendingAd { get; set; }
        
        [XmlElement("PfrMigrationSettings")]
        public PfrMigrationSettings PfrMigrationSettings { get; set; }

        /// <summary>The version of the program the user chose not to be offered again; none offers every update.</summary>
        [XmlElement("SkippedUpdateVersion")]
        public string SkippedUpdateVersion { get; set; }
    }

    public class ReportsSenderSettingsProvider : SettingsProvider<ReportsSenderSettings>, IReportsSenderSettingsProvider
    {
        /// <summary>
        /// Binds the base provider to the path of ReportsSenderExeSettingFile.
        /// </summary>
        public ReportsSenderSettingsProvider()
            : base(ApplicationLocation.ConfigurationLocation.ReportsSenderExeSettingFile.GetPath(), true)
        {
        }

        protected override ReportsSenderSettings GetDefault()
        {
            // A new object is built on each call, so no two callers share one default instance.
            return new ReportsSenderSettings();
        }

        protected override void Correct(ReportsSenderSettings settings)
        {
            // Only the auto-click settings are repaired here; other values are used as read.
            settings.JobFormAutoClicksSettings.Correct();
        }
    }

    public class JobFormAutoClicksSettings
    {
        private const int pauseDefault = 10;

        /// <summary>
        /// Field initializers give the defaults enabled and a pause of 10, which stay in place for
        /// any value missing from the element.
        /// </summary>
        private bool enabled = true;
        private int pause = pauseDefault;

        public void Correct()
        {
            // Replaces a zero or negative pause with the default: a stored -5 or 0 becomes 10,
            // while positive values are kept as read.
            if (pause <= 0)
                pause = pauseDefault;
        }

        /// <summary>
        /// Enabled is written as an attribute of the JobFormAutoClicks element, while Pause, having
        /// no XML attribute, is written as a child element named Pause by XmlSerializer's default.
        /// </summary>
        [XmlAttribute("enabled")]
        public bool Enabled { get { return enabled; } set { enabled = value; } }

        public int Pause { get { return pause; } set { pause = value; } }
    }
}
