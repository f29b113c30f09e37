using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Automation.Settings
{
    /// <summary>
    /// Root of the stored automation settings; any section may be null after loading until the
    /// provider corrects it.
    /// </summary>
    public class AutomationSettings
    {
        public DocumentsRequestAutomationSettings DocumentsRequest { get; set; }

        public DCAdjustmentsUpdateAutomationSettings DCAdjustmentsUpdateSettings { get; set; }

        public KewebMassSendingAdAdjustmentSettings KewebMassSendingAdAdjustmentSettings { get; set; }
    }

    /// <summary>
    /// The -1 defaults mean "not set"; the provider replaces negative delays and timeouts below 1
    /// minute with its defaults.
    /// </summary>
    public abstract class AutomationSettingsBase
    {
        public bool IsON { get; set; }

        /// <summary>
        /// Задержка перед автоматизируемой операцией при запуске <see cref="ReportsSenderMainForm"/> (в минутах) 
        /// <see langword="-1"/> если не задано
        /// </summary>
        public short LaunchDelayInMinutes { get; set; } = -1;

        /// <summary>
        /// Время ограничения попытки выполнения автоматизируемой операции (в минутах)
        /// </summary>
        /// <remarks>
        /// задержка до следующей попытки выполнения равна <see cref="AttemptTimeoutInMinutes"/>
        /// <see langword="-1"/> если не задано
        /// </remarks>
        public short AttemptTimeoutInMinutes { get; set; } = -1;
    }

    public class FilesAddingAutomationSettings : AutomationSettingsBase
    {
        /// <summary>
        /// Each array element is stored under its own DirectoryToScan XML element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("DirectoryToScan")]
        public string[] DirectoriesToScan { get; set; }
    }

    public class DocumentsRequestAutomationSettings : AutomationSettingsBase
    {
        /// <summary>
        /// Each type is stored as a DCType XML element; the list decides which document types
        /// automatic fetching may request.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("DCType")]
        public DCType[] DCTypes { get; set; }
    }

    public class DCAdjustmentsUpdateAutomationSettings : AutomationSettingsBase
    {
    }

    public class KewebMassSendingAdAdjustmentSettings : AutomationSettingsBase
    {
    }
}
