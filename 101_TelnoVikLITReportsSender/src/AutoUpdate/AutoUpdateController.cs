/*
 * Decides whether to offer the update that the auto-update service found, and shows the offer.
 * FindUpdateToSuggest is the gate for the optional offers: there must be a version, auto-update
 * must be on, and the version must not be the one the user skipped. Suggest shows the warning form
 * through a show-dialog function that the caller passes in, so the caller decides the owner
 * window. It stores a skipped version in the program's settings and opens the download when the
 * user accepts. The offer on shutdown needs SetJobWorkerForm to have been called first.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Service.AutoUpdate;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Jobs;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.AutoUpdate
{
    /// <summary>
    /// Offers the update the core found (IAutoUpdateService): at start and on exit when auto-update is on and the user has
    /// not chosen to skip that version, and always when the service requires it. Accepted, the download opens in the browser.
    /// </summary>
    public class AutoUpdateController : IAutoUpdateController
    {
        public AutoUpdateController([NotNull] KELiteCoreSettingsProvider coreSettingsProvider, [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider,
                                    [NotNull] IAutoUpdateService autoUpdateService, [NotNull] MainForm mainForm, [NotNull] IBrowser browser)
        {
            this.coreSettingsProvider = coreSettingsProvider ?? throw new ArgumentNullException(nameof(coreSettingsProvider));
            this.reportsSenderSettingsProvider = reportsSenderSettingsProvider ?? throw new ArgumentNullException(nameof(reportsSenderSettingsProvider));
            this.autoUpdateService = autoUpdateService ?? throw new ArgumentNullException(nameof(autoUpdateService));
            this.mainForm = mainForm ?? throw new ArgumentNullException(nameof(mainForm));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
        }

        /// <summary>
        /// The caller's showDialogMethod picks the owner window and thread for the dialog. The
        /// method returns false when there is nothing to offer or the user declines.
        /// </summary>
        public bool SuggestUpdateOnProgramStartup(Func<ThreadSafeShowDialogParams, DialogResult> showDialogMethod)
        {
            var autoUpdateInfo = FindUpdateToSuggest();
            return autoUpdateInfo != null && Suggest(autoUpdateInfo, UpdateStatus.Recommended, showDialogMethod);
        }

        /// <summary>The offer is owned by the jobs' window while it is shown.</summary>
        public void SuggestUpdateOnProgramShutdown()
        {
            // The job window is only set through SetJobWorkerForm, so calling this method before
            // it throws.
            if (jobForm == null)
                throw new InvalidOperationException("Окно заданий не задано");
            var autoUpdateInfo = FindUpdateToSuggest();
            // While the jobs' window is visible it owns the dialog; otherwise the main form does.
            if (autoUpdateInfo != null)
                Suggest(autoUpdateInfo, UpdateStatus.Recommended, dialog => dialog.ShowDialog(jobForm.Visible ? (IWin32Window)jobForm : mainForm));
        }

        public void SetJobWorkerForm(JobBackgroundWorkerForm jobForm)
        {
            this.jobForm = jobForm ?? throw new ArgumentNullException(nameof(jobForm));
        }

        /// <summary>The service requires the update: it is offered whatever the settings say; without versions the user is told why.</summary>
        public void ShowMustUpdateForm([CanBeNull] AutoUpdateInfo autoUpdateInfo, [CanBeNull] Exception error)
        {
            // This catches both a null info and an info without a best version. Any error message
            // is added on a new line under the notice.
            if (autoUpdateInfo?.BestVersionToUpdateTo == null)
            {
                MessageBox.Show(mainForm, "Требуется обновление программы, но сведения об обновлении не получены." + (error == null ? "" : Environment.NewLine + error.Message),
                                "Обновление", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Suggest(autoUpdateInfo, UpdateStatus.Blocking, dialog => dialog.ShowDialog(mainForm));
        }

        [CanBeNull]
        private AutoUpdateInfo FindUpdateToSuggest()
        {
            var autoUpdateInfo = autoUpdateService.AutoUpdateInfo;
            // The version is null if any link of this chain is missing.
            var version = autoUpdateInfo?.BestVersionToUpdateTo?.Version;
            if (version == null || !coreSettingsProvider.Settings.AutoUpdateSettings.AutoUpdateEnabled)
                return null;
            // The versions are compared as strings: a SkippedUpdateVersion of "2.1.0" against a
            // found 2.1.0 gives null, so nothing is offered.
            return version.ToString() == reportsSenderSettingsProvider.Settings.SkippedUpdateVersion ? null : autoUpdateInfo;
        }

        /// <summary>True when the user takes the update; a version the user chose to skip is kept in the settings.</summary>
        private bool Suggest(AutoUpdateInfo autoUpdateInfo, UpdateStatus updateStatus, Func<ThreadSafeShowDialogParams, DialogResult> showDialogMethod)
        {
            UpdatesWarningForm form = null;
            // The form is created inside the factory that the dialog method runs, so it stays null
            // if the method never builds it. It is read only after the dialog has returned.
            var result = showDialogMethod(new ThreadSafeShowDialogParams(() => form = new UpdatesWarningForm(autoUpdateInfo, updateStatus, browser)));
            // The skip choice is saved whatever the dialog result is, so it is stored even when
            // the user presses OK.
            if (form != null && form.DontUpdateToVersion)
            {
                reportsSenderSettingsProvider.Settings.SkippedUpdateVersion = autoUpdateInfo.BestVersionToUpdateTo.Version.ToString();
                reportsSenderSettingsProvider.Save();
            }
            // Any result other than OK, including None, counts as declined.
            if (result != DialogResult.OK)
                return false;
            // The method returns true once the browser has been asked to open the download.
            browser.TryOpen(autoUpdateInfo.BestVersionToUpdateTo.DownloadUrl);
            return true;
        }

        private readonly KELiteCoreSettingsProvider coreSettingsProvider;
        private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        private readonly IAutoUpdateService autoUpdateService;
        private readonly MainForm mainForm;
        private readonly IBrowser browser;
        /// <summary>
        /// This field stays null until SetJobWorkerForm is called.
        /// </summary>
        private JobBackgroundWorkerForm jobForm;
    }
}
