/*
 * Drives the one-time transfer of PFR documents stored on this computer to the server, switching
 * one form between four panels: the start offer, progress, paused and finished. The constructor
 * loads the migratable accounts and chooses either the start screen or, when there are none, the
 * finished screen. Starting the transfer collects the document-circulation ids into DCIds and runs
 * ProcessDCs on a pool thread, which empties that set one id at a time and marshals label and
 * progress updates back through InvokeOnUIThread. Pausing cancels the shared token source,
 * ProcessDCs stops between items and swaps in a fresh source, and resuming reruns ProcessDCs over
 * whatever ids are left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.BackgroundTasks.PfrDecryptedContentSending;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Text;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm
{
    public partial class PfrMigrationForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Cancelled by the pause button and read by ProcessDCs between items; ProcessDCs replaces
        /// it after a pause, so a resumed run starts with an uncancelled token.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Running totals shown on the finished screen; they are never reset, so counts from before
        /// a pause carry over into the resumed run.
        /// </summary>
        private int successfulCount;
        private int unsuccessfulCount;

        private readonly IPfrMigratableDCsProvider pfrMigratableDCsProvider;
        private readonly IDCCommonCore dcCommonCore;
        private readonly IPfrDecryptedContentSender decryptedContentSender;
        private readonly IOpportunitiesProvider opportunitiesProvider;
        private readonly IReportsSenderSettingsProvider settingsProvider;
        private readonly IWordDecliner wordDecliner;
        private readonly IPfrMigrationMetricsSender metricsSender;
        private readonly IPfrMigrationStatisticsMetricsSender statisticsMetricsSender;
        private readonly IBrowser browser;
        private readonly IAccountCore accountCore;
        /// <summary>
        /// Stays true unless a button closes the form itself; FormClosing then treats a user close
        /// as the window's X button for metrics.
        /// </summary>
        private bool xPressed = true;

        public PfrMigrationForm(
            [NotNull] IPfrMigratableAccountsProvider migratableAccountsProvider,
            [NotNull] IPfrMigratableDCsProvider pfrMigratableDCsProvider,
            [NotNull] IDCCommonCore dcCommonCore,
            [NotNull] IPfrDecryptedContentSender decryptedContentSender,
            [NotNull] IOpportunitiesProvider opportunitiesProvider,
            [NotNull] IReportsSenderSettingsProvider settingsProvider,
            [NotNull] IWordDecliner wordDecliner,
            [NotNull] IPfrMigrationMetricsSender metricsSender,
            [NotNull] IPfrMigrationStatisticsMetricsSender statisticsMetricsSender,
            [NotNull] IBrowser browser,
            [NotNull] IAccountCore accountCore)
        {
            this.pfrMigratableDCsProvider = pfrMigratableDCsProvider ?? throw new ArgumentNullException(nameof(pfrMigratableDCsProvider));
            this.dcCommonCore = dcCommonCore ?? throw new ArgumentNullException(nameof(dcCommonCore));
            this.decryptedContentSender = decryptedContentSender ?? throw new ArgumentNullException(nameof(decryptedContentSender));
            this.opportunitiesProvider = opportunitiesProvider ?? throw new ArgumentNullException(nameof(opportunitiesProvider));
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            this.wordDecliner = wordDecliner ?? throw new ArgumentNullException(nameof(wordDecliner));
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
            this.statisticsMetricsSender = statisticsMetricsSender ?? throw new ArgumentNullException(nameof(statisticsMetricsSender));
            this.browser = browser ?? throw new System.ArgumentNullException(nameof(browser));
            this.accountCore = accountCore ?? throw new System.ArgumentNullException(nameof(accountCore));

            // Materialised once, so the same account set is used for the letter/report checks, the
            // id lookup and the final migrated-accounts record.
            Accounts = migratableAccountsProvider.Get().ToArray();

            DCIds = new HashSet<Guid>();
            // Created before InitializeComponent so the pause handler always has a source to
            // cancel.
            cancellationTokenSource = new CancellationTokenSource();
            InitializeComponent();
            mainImageUserControl.Image = PfrMigrationFormImageAccessor.MainImage;

            // With no migratable accounts there is nothing to offer, so the form opens straight on
            // the finished screen, with zero counts and the reports web address.
            if (!Accounts.Any())
            {
                ShowMigrationFinishedView();
                SetKewebAdress(false);
                return;
            }

            var hasLetters = pfrMigratableDCsProvider.HasMigratableLettersFor(Accounts);
            var hasReports = pfrMigratableDCsProvider.HasMigratableReportsFor(Accounts);
            SetKewebAdress(hasLetters);
            ShowStartingScreen(hasLetters, hasReports);
        }

        /// <summary>
        /// Builds the web-version link used by goToWebButton: the letters list when letters exist,
        /// otherwise the sent-reports page. The host comes from the first active account, and the
        /// fallback host name is used when there is no active account or it carries no server name.
        /// </summary>
        private void SetKewebAdress(bool hasLetters)
        {
            var serverName = ((IServerAccount)accountCore.GetActiveAccounts().FirstOrDefault())?.ServerName ?? "extern.example";
            if (hasLetters)
            {
                KewebAdress = $"https://{serverName}/home/index#/pfr/lettersListPage/urn:docflow:pfr-cu-letter";
            }
            else
            {
                KewebAdress = $"https://{serverName}/home/index#/pfr/sentreports";
            }
        }

        /// <summary>
        /// Layout is suspended while texts, size and panel visibility change, so the form is laid
        /// out once; the form is then centred and the "form shown" metric is sent.
        /// </summary>
        private void ShowStartingScreen(bool hasLetters, bool hasReports)
        {
            SuspendLayout();

            SetupStaringScreenText(hasLetters, hasReports);

            Text = "Перенесите отчеты на сервер";
            migratingPausedLayoutPanel.Hide();
            migrationInProgressTableLayoutPanel.Hide();
            migrationFinishedTableLayoutPanel.Hide();
            startingTableLayout.Show();
            startingTableLayout.BringToFront();
            ResumeLayout();
            CenterToParent();
            metricsSender.SubmitMigrationFormShowed();
        }

        /// <summary>
        /// Picks header, body text and height for three cases. For example, letters only gives 272
        /// px, reports only 282 px, and both 322 px. With neither flag set, the designer texts and
        /// size stay as they are.
        /// </summary>
        private void SetupStaringScreenText(bool hasLetters, bool hasReports)
        {
            if (hasLetters && hasReports)
            {
                headerLabel.Text = "Перенесите ваши отчеты и письма на сервер,\r\nчтобы не потерять к ним доступ";
                startingTextLabel.Text = "Лайт прекращает поддержку раздела Письма. Работу с ним можно продолжить в веб-версии Экстерна.\r\n\r\nСейчас ваши письма и отчеты ПФР хранятся только на\u00A0этом компьютере. Раздел Отчеты продолжает работать, но мы советуем перенести отчеты вместе с письмами на сервер.";
                Size = new System.Drawing.Size(600, 322);
                return;
            }

            if (hasLetters)
            {
                headerLabel.Text = "Перенесите письма на сервер,\r\nчтобы не потерять к ним доступ";
                startingTextLabel.Text = @"Лайт прекращает поддержку раздела Письма. Работу с ним можно продолжить в веб-версии Экстерна.";
                Size = new System.Drawing.Size(600, 272);
                return;
            }

            if (hasReports)
            {
                headerLabel.Text = "Перенесите ваши отчеты на сервер,\r\nчтобы не потерять к ним доступ";
                startingTextLabel.Text = "Сейчас ваши отчеты ПФР хранятся только на\u00A0этом компьютере. Мы\u00A0советуем перенести отчеты на сервер, чтобы работать с\u00A0ними в веб-версии Экстерна";
                Size = new System.Drawing.Size(600, 282);
            }
        }

        /// <summary>
        /// Turning off ControlBox removes the close button while sending runs, leaving the pause
        /// button as the way to stop.
        /// </summary>
        private void ShowMigrationView()
        {
            SuspendLayout();
            ControlBox = false;
            Text = "Перенос документов";

            startingTableLayout.Hide();
            migratingPausedLayoutPanel.Hide();
            migrationFinishedTableLayoutPanel.Hide();
            migrationInProgressTableLayoutPanel.Show();
            migrationInProgressTableLayoutPanel.BringToFront();
            Size = new System.Drawing.Size(602, 132);
            ResumeLayout();
            CenterToParent();
        }

        private void ShowMigrationPausedView()
        {
            SuspendLayout();
            ControlBox = true;
            Text = "Перенос документов";

            // DCIds at this point holds only the ids not yet processed, so this is the count of
            // documents still unsent after the pause.
            unsentDocumentsLabel.Text = $"{DCIds.Count} {GetDocumentWordDeclined(DCIds.Count)} не отправлены на сервер. Возобновить перенос можно в меню настроек Лайта";

            startingTableLayout.Hide();
            migrationInProgressTableLayoutPanel.Hide();
            migrationFinishedTableLayoutPanel.Hide();
            migratingPausedLayoutPanel.Show();
            migratingPausedLayoutPanel.BringToFront();
            Size = new System.Drawing.Size(602, 132);
            ResumeLayout();
            CenterToParent();
        }

        private void ShowMigrationFinishedView()
        {
            SuspendLayout();
            ControlBox = true;
            Size = new System.Drawing.Size(602, 152);
            Text = "Перенос завершен";
            startingTableLayout.Hide();
            migrationInProgressTableLayoutPanel.Hide();
            migratingPausedLayoutPanel.Hide();
            migrationFinishedTableLayoutPanel.Show();
            migrationFinishedTableLayoutPanel.BringToFront();
            ResumeLayout();
            CenterToParent();
        }

        /// <summary>
        /// Lets ProcessDCs, which runs off the UI thread, touch controls. Invoke blocks until the
        /// UI thread has run the action, so updates are applied in call order.
        /// </summary>
        private void InvokeOnUIThread(Action action)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate { action(); });
                return;
            }

            action();
        }

        /// <summary>
        /// Runs on a pool thread. Each pass takes an arbitrary id from DCIds, and every branch,
        /// including the exception handler, removes that id, so the loop always shrinks the set and
        /// ends when it is empty or a pause is requested. Cancellation is checked only between
        /// items, so a document circulation already being sent is finished first.
        /// </summary>
        private void ProcessDCs()
        {
            metricsSender.SubmitBeginDecryptedContentSendingProcess();
            while (!cancellationTokenSource.Token.IsCancellationRequested)
            {
                var currentDCId = DCIds.FirstOrDefault();
                // Guid.Empty doubles as the empty-set marker from FirstOrDefault;
                // startMigrateButton_Click filters Guid.Empty out of the set, so it cannot be
                // mistaken for a real id.
                if (currentDCId == Guid.Empty)
                    break;

                log.Info($"Попытка отправки расшифрованных документов из ДО '{currentDCId}'");
                try
                {
                    var dc = dcCommonCore.FindDC(currentDCId) as IPfrDC;
                    // Ids that do not resolve to a PFR circulation have nothing to send and are
                    // counted as successful, so they do not block marking the accounts migrated.
                    if (dc == null)
                    {
                        log.Warn($"ДО '{currentDCId}' не является ДО ПФР");
                        DCIds.Remove(currentDCId);
                        ReportSuccessful();
                        continue;
                    }

                    var account = dc.Account;
                    if (account == null)
                    {
                        ReportUnsuccessful();
                        DCIds.Remove(currentDCId);
                        log.Error($"ДО '{dc.Id}' не привязано к организации.");
                        continue;
                    }

                    log.Info($"ДО '{currentDCId}' привязано к учетной записи '{account.GetAccountKey()}'");
                    var decryptedContentsOpportunity = opportunitiesProvider.GetOrEmpty(account).DecryptedContentOpportunity;
                    // Sending decrypted content switched off for the account counts as a failure.
                    // An organisation excluded in the check below counts as success, because
                    // skipping it is intended.
                    if (!decryptedContentsOpportunity.EnableDecryptedContents)
                    {
                        ReportUnsuccessful();
                        DCIds.Remove(currentDCId);
                        log.Error($"ДО '{dc.Id}' было выбрано к отправке, но отправка расшифрованных выключена у его учетной записи. Возможно, пользователь выключил ХОРВ в веб-версии.");
                        continue;
                    }

                    var orgId = dc.PfrOrganization.OrganizationId;
                    if (decryptedContentsOpportunity.DecryptedContentsDisabledFor.Contains(orgId))
                    {
                        ReportSuccessful();
                        DCIds.Remove(currentDCId);
                        log.Warn($"ДО '{dc.Id}' привязано к организации '{orgId}', у которой отключена отправка расшифрованных.");
                        continue;
                    }

                    // Only documents not yet flagged as sent are passed to the sender, so a
                    // circulation that was partly processed earlier does not resend finished
                    // documents.
                    foreach (var document in dc.FindDocuments<IHasDecryptedContentSentSign>().Where(x => !x.HasDecryptedContentSent))
                        decryptedContentSender.SendFor(document, account, orgId, dc);
                    DCIds.Remove(currentDCId);
                    ReportSuccessful();
                }
                catch (Exception ex)
                {
                    ReportUnsuccessful();
                    DCIds.Remove(currentDCId);
                    log.Error(ex);
                }

                InvokeOnUIThread(() => { documentsRemainingLabel.Text = $"Осталось {DCIds.Count} {GetDocumentWordDeclined(DCIds.Count)}"; });
            }

            // A pause keeps the remaining ids in DCIds and replaces the cancelled source, letting
            // resumeMigrationButton_Click restart the same loop on what is left.
            if (cancellationTokenSource.Token.IsCancellationRequested)
            {
                cancellationTokenSource.Dispose();
                cancellationTokenSource = new CancellationTokenSource();
                InvokeOnUIThread(ShowMigrationPausedView);
                return;
            }

            // Accounts are recorded as migrated and the settings saved only when no item failed
            // across all runs, including runs before a pause. Statistics submission errors are
            // logged and do not prevent the finished screen.
            if (unsuccessfulCount < 1)
            {
                foreach (var account in Accounts)
                {
                    settingsProvider.Settings.PfrMigrationSettings.MigratedAccountsIds.Add(account.Id);
                }

                settingsProvider.Save();
                using (new WaitCursor())
                {
                    try
                    {
                        statisticsMetricsSender.Submit();
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error occured while trying to send migration statistics", ex);
                    }
                }
            }

            metricsSender.SubmitEndDecryptedContentSendingProcess();
            InvokeOnUIThread(ShowMigrationFinishedView);
        }

        /// <summary>
        /// Passes three word endings to wordDecliner, which chooses one for the given count; this
        /// wording is used by every count label in the form.
        /// </summary>
        private string GetDocumentWordDeclined(int count)
        {
            return wordDecliner.GetSuitable("документ", count, "", "а", "ов");
        }

        /// <summary>
        /// Steps the progress bar by one, like ReportSuccessful, so the bar reaches Maximum once
        /// every collected id has been handled either way.
        /// </summary>
        private void ReportUnsuccessful()
        {
            unsuccessfulCount++;
            progressBar.Invoke((MethodInvoker)delegate { progressBar.Increment(1); });

            InvokeOnUIThread(() =>
            {
                sentUnsuccessfullyLabel.Text = $"Не отправлено из-за ошибок: {unsuccessfulCount} {GetDocumentWordDeclined(unsuccessfulCount)}";
            });
        }

        private void ReportSuccessful()
        {
            successfulCount++;

            InvokeOnUIThread(() => { progressBar.Increment(1); });

            InvokeOnUIThread(() => { sentSuccesfullyLabel.Text = $"Отправлено на сервер: {successfulCount} {GetDocumentWordDeclined(successfulCount)}"; });
        }

        private IEnumerable<IAccount> Accounts { get; }
        private HashSet<Guid> DCIds { get; set; }

        /// <summary>
        /// async void handler: the id set is rebuilt from the provider and the bar's Maximum fixed
        /// to its size before the loop runs. Awaiting the pool task keeps the UI responsive, and
        /// the task itself gets CancellationToken.None because pausing works through
        /// cancellationTokenSource.
        /// </summary>
        private async void startMigrateButton_Click(object sender, EventArgs e)
        {
            ShowMigrationView();
            using (new WaitCursor())
            {
                DCIds = new HashSet<Guid>(pfrMigratableDCsProvider.GetAllPotentiallyMigratableDCIdsFor(Accounts).Where(x => x != Guid.Empty));
                progressBar.Maximum = DCIds.Count;
            }

            documentsRemainingLabel.Text = $"Осталось {DCIds.Count} {GetDocumentWordDeclined(DCIds.Count)}";
            metricsSender.SubmitStartMigrationButton();
            await Task.Factory.StartNew(ProcessDCs, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        private void dontShowAgainButton_Click(object sender, EventArgs e)
        {
            settingsProvider.Settings.PfrMigrationSettings.ShowOnStart = false;
            settingsProvider.Save();
            metricsSender.SubmitDontShowAgainButton();
            System.Windows.Forms.MessageBox.Show("Перенос также можно запустить в меню действий Лайта", "Перенос документов");
            Close();
        }

        private void remindLaterButton_Click(object sender, EventArgs e)
        {
            metricsSender.SubmitRemindLaterButton();
            xPressed = false;
            Close();
        }

        private void pauseMigration_Click(object sender, EventArgs e)
        {
            cancellationTokenSource.Cancel();
            metricsSender.SubmitPauseMigrationButton();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            xPressed = false;
            metricsSender.SubmitOKButton();
            Close();
        }

        /// <summary>
        /// Reuses the existing DCIds, progress bar value and counters, so progress continues from
        /// where the pause left it instead of restarting.
        /// </summary>
        private async void resumeMigrationButton_Click(object sender, EventArgs e)
        {
            ShowMigrationView();
            metricsSender.SubmitResumeMigrationButton();
            await Task.Factory.StartNew(ProcessDCs, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Opens the address chosen by SetKewebAdress; the form stays open.
        /// </summary>
        private void goToWebButton_Click(object sender, EventArgs e)
        {
            metricsSender.SubmitGoToWebButton();
            browser.TryOpen(KewebAdress);
        }

        private string KewebAdress { get; set; }

        private void resumeInLiteButton_Click(object sender, EventArgs e)
        {
            metricsSender.SubmitContinueInLiteButton();
            xPressed = false;
            Close();
        }

        /// <summary>
        /// Only closes started by the user are considered. The X-button metric is sent when no
        /// button cleared xPressed and the start screen is still the visible panel.
        /// </summary>
        private void PfrMigrationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            if (xPressed && startingTableLayout.Visible)
                metricsSender.SubmitPressXButton();
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
