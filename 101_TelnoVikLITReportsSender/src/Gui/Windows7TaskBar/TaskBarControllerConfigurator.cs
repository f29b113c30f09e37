/*
 * Mirrors job execution on the Windows 7 taskbar button. On Windows 7 or later it creates one
 * TaskBarController for the window and ties the job controller's start, completion, progress and
 * failure events to it; on older systems it does nothing.
 */
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.OS;
using TelnoVik.LIT.KELite.Tools.WinAPI.Enums;
using TelnoVik.LIT.KELite.Tools.WinAPI.Interfaces;

namespace TelnoVik.LIT.ReportsSender.Gui.Windows7TaskBar
{
	static class TaskBarControllerConfigurator
	{
		public static void Configure([NotNull] System.IntPtr mainWindowHandle, [NotNull] IJobExecutionController controller)
		{
			if (!OSVersionDetector.Instance.CurrentNotLessThan(OSVersions.Win7))
			{
				return;
			}
			TaskBarController taskBarController = new TaskBarController(mainWindowHandle);

			controller.WorkStarted += args => taskBarController.Start();
			controller.WorkCompleted += args => taskBarController.Stop();
			// Progress is shown as the active job's index against the total job count.
			controller.ProgressChanged += args => taskBarController.ReportProgress(args.ActiveJobIndex, args.TotalJobsCount);
			controller.JobFailed += (ignoredArg1, ignoredArg2) => taskBarController.ReportError();
		}
	}
}
