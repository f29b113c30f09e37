/*
 * Runs the program's startup steps in a fixed order: certificate update, account update, reloading
 * active reports and queuing unfinished jobs from one shared session container, then account
 * validation. Each step goes through ExecuteOperation, which announces it, times it and turns any
 * exception into a logged error handed to problemProcessor, so a failing step does not stop the
 * steps after it. Steps that produce a result pass it to a post-action that may show a dialog
 * through the injected showDialogMethod.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using log4net;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Gui;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Core.Service.Manager.CertificateUpdaters;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    public class ReportSenderInitializer
    {
        /// <summary>
        /// Used only in ExecuteOperation's catch block, to log a step that failed.
        /// </summary>
        [NotNull] private static readonly ILog log = LogManager.GetLogger("Command");
        [NotNull] private readonly IKELiteCore core;
        [NotNull] private readonly Action<INHibernateService> activeDCsReloader;
        [NotNull] private readonly Action<string> annotateOperation;
        [NotNull] private readonly Action<string, ErrorDescription> problemProcessor;
        [NotNull] private readonly Func<ThreadSafeShowDialogParams, DialogResult> showDialogMethod;
        /// <summary>
        /// Used directly in Initialize, outside any ExecuteOperation, so an exception from it
        /// reaches the caller instead of problemProcessor.
        /// </summary>
        private readonly ISessionContainerFactory sessionContainerFactory;

        public ReportSenderInitializer([NotNull] IKELiteCore core,
                                       ISessionContainerFactory sessionContainerFactory,
                                       [NotNull] Action<INHibernateService> activeDCsReloader,
                                       [NotNull] Action<string> annotateOperation,
                                       [NotNull] Action<string, ErrorDescription> problemProcessor,
                                       [NotNull] Func<ThreadSafeShowDialogParams, DialogResult> showDialogMethod)
        {
            this.core = core;
            this.activeDCsReloader = activeDCsReloader;
            this.annotateOperation = annotateOperation;
            this.problemProcessor = problemProcessor;
            this.showDialogMethod = showDialogMethod;
            this.sessionContainerFactory = sessionContainerFactory;
        }

        public void Initialize()
        {
            ExecuteOperation("Поиск сертификатов для обновления",
                             () => core.UpdateCertificates(),
                             ShowUpdatedCertificates);

            ExecuteOperation("Обновление информации по пользователям",
                             () => core.UpdateActiveAccounts(),
                             ShowNotUpdatedAccounts);

            // Both loading steps share this container, and it is disposed only after both have
            // run; the two Get calls sit outside ExecuteOperation, so a failure there propagates.
            using (var sesContainer = sessionContainerFactory.GetSessionContainer())
            {
                var nHibernateService = sesContainer.Get<INHibernateService>();
                var jobManager = sesContainer.Get<IJobManager>();
                ExecuteOperation("Загрузка активных отчетов", () => activeDCsReloader(nHibernateService));
                ExecuteOperation("Загрузка незавершенных заданий", () => LoadJobs(jobManager));
            }

            // Validation runs after the container is disposed and reads accounts through core
            // instead.
            ExecuteOperation("Проверка активных пользователей", ValidateAccounts);
        }

        private void ShowUpdatedCertificates(IList<IUpdatedCertificateInfo> certificateInfos)
        {
            // True if at least one entry is a Pfx or Sig certificate; for example, a list holding
            // one Pfx entry and one of another type gives true.
            var isScheduledToUpdate = certificateInfos.Any(info => info.CertificateUsageType == CertificateUsageType.PfxCertificate ||
                                                                   info.CertificateUsageType == CertificateUsageType.SigCertificate);

            // An empty list shows no dialog.
            if(certificateInfos.Any())
                showDialogMethod(new ThreadSafeShowDialogParams(() => new UpdatedCertificatesForm(certificateInfos, isScheduledToUpdate)));
        }

        private void ShowNotUpdatedAccounts(IList<AccountUpdateInfo> accounts)
        {
            // Keeps only accounts whose update recorded an exception; for three accounts where one
            // failed, the list has one entry.
            var notUpdatedAccounts = accounts.Where(info => info.Exception != null).Select(info => info.Account).ToList();

            if(notUpdatedAccounts.Count == 0)
                return;

            var accountShortInfos = notUpdatedAccounts.Select(account => new AccountUI(account)).ToList();
            // The form is built inside a lambda, so it is constructed only when showDialogMethod
            // invokes it.
            showDialogMethod(new ThreadSafeShowDialogParams(() => new Gui.ShowNotUpdatedAccountsForm(accountShortInfos)));
        }

        private void ValidateAccounts()
        {
            var accounts = core.AccountCore.GetActiveAccounts();

            // The timing covers only the validation, not the fetch of active accounts above.
            using(Performance.Logger("AccountValidator.Validate").Measure())
            {
                var certificateHelper = new CertificateHelper();
                var certificateText = new CertificateText(certificateHelper);
                var accountCertificateValidator = new AccountCertificateValidator();
                var validator = new Tools.AccountValidator(certificateHelper, certificateText, accountCertificateValidator);
                var result = validator.Validate(accounts);
                // Non-empty result text is reported as a Warning with no exception; exceptions
                // thrown here take ExecuteOperation's Error path instead.
                if(!string.IsNullOrEmpty(result))
                    problemProcessor("Проверка сертификатов пользователя", new ErrorDescription(result, null, InitializerProblemServerity.Warning));
            }
        }

        private void LoadJobs(IJobManager jobManager)
        {
            // Cast throws InvalidCastException if any returned job is not an IJob; the wrapping
            // ExecuteOperation catches it.
            core.JobQueueManager.AddJobs(jobManager.GetJobs().Cast<IJob>());
        }

        private void ExecuteOperation([NotNull] string commandText,
                                      [NotNull] Action action)
        {
            // Adapts a plain Action to the generic overload by returning null and passing no
            // post-action.
            ExecuteOperation<object>(commandText, () =>
                {
                    action();
                    return null;
                }, null);
        }

        private void ExecuteOperation<T>([NotNull] string commandText,
                                         [NotNull] Func<T> action,
                                         [CanBeNull] Action<T> postAction = null)
        {
            try
            {
                // Called inside the try, so an exception from annotateOperation is also reported
                // as a failed step.
                annotateOperation(commandText);
                using(Performance.Logger(commandText).Measure())
                {
                    var result = action();
                    // The post-action runs inside the timing scope, so the time spent showing a
                    // dialog counts toward the step's measured time.
                    if(postAction != null)
                        postAction(result);
                }
            }
            catch(Exception exception)
            {
                var message = "Ошибка при выполнении команды \"" + commandText + "\"";
                log.Error(message, exception);
                // The error text is left empty here; the details travel in the exception, with
                // Error severity.
                problemProcessor(message, new ErrorDescription(string.Empty, exception, InitializerProblemServerity.Error));
            }
        }

        /// <summary>
        /// Immutable after construction because every setter is private.
        /// </summary>
        public class ErrorDescription
        {
            public ErrorDescription(string errorText, Exception exception, InitializerProblemServerity serverity)
            {
                ErrorText = errorText;
                Exception = exception;
                ProblemServerity = serverity;
            }

            public Exception Exception { get; private set; }
            public string ErrorText { get; private set; }
            public InitializerProblemServerity ProblemServerity { get; private set; }
        }
    }
}
