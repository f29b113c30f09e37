namespace TelnoVik.LIT.ReportsSender.Automation.Settings
{
    /// <summary>
    /// The automation settings, read from their file on first use.
    /// </summary>
    public interface IAutomationSettingsProvider
    {
        AutomationSettings Settings { get; }
    }
}
