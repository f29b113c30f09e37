namespace TelnoVik.LIT.ReportsSender.Settings.CommonSettings
{
    /// <summary>
    /// The program's own settings file: Settings reads it once, Load reads it again, Save writes
    /// the settings held in memory.
    /// </summary>
    public interface IReportsSenderSettingsProvider
    {
        ReportsSenderSettings Settings { get; }
        ReportsSenderSettings Load();
        void Save();
    }
}
