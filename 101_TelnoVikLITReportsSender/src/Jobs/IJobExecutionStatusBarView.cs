/*
 * Status bar for job runs: visibility, an error mark to set or clear, progress with text, and a
 * caption.
 */
namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public interface IJobExecutionStatusBarView
    {
        void SetVisibility(bool visible);

        void HideErrorMark();

        void SignalError();

        void UpdateProgress(int currentProgress, int maxProgress, string progressText);

        void UpdateCaption(string caption);
    }
}
