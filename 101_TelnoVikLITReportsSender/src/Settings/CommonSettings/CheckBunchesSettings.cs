/*
 * Keeps one flag recording whether the server-checks warning was ever shown; it starts as false.
 */
namespace TelnoVik.LIT.ReportsSender.Settings.CommonSettings
{
    public class CheckBunchesSettings
    {
        public CheckBunchesSettings()
        {
            WasServerChecksWarningEverShown = false;
        }

        public bool WasServerChecksWarningEverShown { get; set; }
    }
}
