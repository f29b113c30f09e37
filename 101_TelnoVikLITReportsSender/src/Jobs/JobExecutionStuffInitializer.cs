/*
 * Creates the job-execution objects, wires them to one another and returns the controller and its
 * worker form together. Setup builds them in dependency order: a UI-aware decision maker, the
 * execution controller, the worker form that wraps the controller, and a result-processor chain
 * that uses the form as owner. It then subscribes handlers to the controller's events. Handlers
 * that touch the form or the result processor are marshalled through uiContext.Send. The handlers
 * that refresh the root data provider call it directly.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow.JobCreation;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.Job;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.AutoUpdate;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui.Questionnaires;
using TelnoVik.LIT.ReportsSender.Jobs.DocflowsList;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    internal static class JobExecutionStuffInitializer
    {
        public static JobsExecutionStuff Setup(IDCUtility dcUtility,
                                               [NotNull] IJobQueueManager jobQueueManager,
                                               [NotNull] IJobBackgroundWorker jobBackgroundWorker,
                                               [NotNull] RootDataProvider rootDataProvider,
                                               [NotNull] MainForm mainForm,
                                               [NotNull] ISynchronizationContext uiContext,
                                               [NotNull] INotificationBus notificationBus,
                                               [NotNull] IAutoUpdateController autoUpdateController,
                                               [NotNull] IJobErrorPresentationFactory jobErrorPresentationFactory,
                                               [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider,
                                               [NotNull] IQuestionnaireFormDisplayDetector questionnaireFormDisplayDetector,
                                               [NotNull] IQuestionnaireFormSingleton questionnaireFormSingleton,
                                               [NotNull] IRequestDocflowsMetricsSender requestDocflowsMetricsSender,
                                               [NotNull] IRequestKELiteDocflowJobFactory requestKELiteDocflowJobFactory,
                                               [NotNull] IAccountPackageMarkService accountPackageMarkService,
                                               [NotNull] IBrowser browser)
        {
            // The decision maker and the controller share the same error presentation factory, so
            // failure handling and error display use the same presentations.
            var jobDecisionMaker = new JobDecisionMakerWithUi(uiContext, jobErrorPresentationFactory, reportsSenderSettingsProvider, browser);
            var jobController = new JobExecutionController(jobQueueManager,
                                                           uiContext,
                                                           jobBackgroundWorker,
                                                           jobDecisionMaker,
                                                           jobErrorPresentationFactory);
            // The form receives the already built controller, so the controller cannot be given
            // its owner until this line has run.
            var jobForm = new JobBackgroundWorkerForm(jobController, mainForm, questionnaireFormDisplayDetector, questionnaireFormSingleton, requestDocflowsMetricsSender, browser);
            var jobResultProcessor = CreateJobResultProcessor(jobForm, 
                                                              jobQueueManager, 
                                                              requestKELiteDocflowJobFactory, 
                                                              accountPackageMarkService);
            // This closes the controller–form cycle. The controller was created before the form
            // existed, so its owner can only be assigned here, after the form is constructed.
            jobController.SetOwner(jobForm);
            // This handler is attached before either SetEventHandlers call. With ordinary
            // multicast events, handlers run in subscription order, so the result processor runs
            // before the form's OnJobCompleted and before the data provider refresh.
            jobController.JobCompleted += (job, result) => uiContext.Send(() => jobResultProcessor.Process(job, result));
            SetEventHandlers(jobController, jobForm, uiContext, notificationBus);
            SetEventHandlers(jobController, rootDataProvider, dcUtility);
            // Hands the same form instance to the auto-update controller, so auto-update works
            // with the form that shows job progress.
            autoUpdateController.SetJobWorkerForm(jobForm);
            return new JobsExecutionStuff
                {
                    JobController = jobController,
                    JobForm = jobForm
                };
        }

        /// <summary>
        /// Builds a nested processor chain. The outer JobResultProcessor wraps a docflows-list
        /// processor, which receives the job factory and queue manager. That processor also
        /// receives a chooser combining the package mark service with a selection dialog controller
        /// owned by the worker form.
        /// </summary>
        private static IJobResultProcessor CreateJobResultProcessor(JobBackgroundWorkerForm owner,
                                                                    IJobQueueManager jobQueueManager, 
                                                                    IRequestKELiteDocflowJobFactory requestKELiteDocflowJobFactory,
                                                                    IAccountPackageMarkService accountPackageMarkService)
        {
            return new JobResultProcessor(
                new RequestDocflowsListJobResultProcessor(
                    new KELiteDocflowsChooser(accountPackageMarkService, 
                                              new SelectKELiteDocflowsFormController(owner)), 
                    requestKELiteDocflowJobFactory, 
                    jobQueueManager));
        }

        private static void SetEventHandlers([NotNull] IJobExecutionController jobController,
                                             [NotNull] JobBackgroundWorkerForm jobForm,
                                             [NotNull] ISynchronizationContext uiContext,
                                             [NotNull] INotificationBus notificationBus)
        {
            // Automatic work only refreshes the form's available actions. Work started by the user
            // brings the form up on its Job tab.
            jobController.WorkStarted += args => uiContext.Send(
                () =>
                    {
                        if(args.IsAutomaticWork)
                        {
                            jobForm.UpdateActions();
                        }
                        else
                        {
                            jobForm.Show(JobFormTab.Job);
                        }
                    });
            jobController.WorkCompleted += args => uiContext.Send(() => jobForm.OnWorkCompleted(args.IsAutomaticWork));
            // By name, the subscription holds the form through a weak reference, and the bus
            // delivers JobChangedEvent to it in the UI context.
            notificationBus.ForEvent<JobChangedEvent>().WeakReference.InContext(uiContext).Subscribe(jobForm);
            jobController.ProgressChanged += args => uiContext.Send(() => jobForm.OnProgressChanged(args));
            jobController.JobCompleted += (job, result) => uiContext.Send(() => jobForm.OnJobCompleted(job));
            jobController.JobFailedAndUserMadeDecision += jobError => uiContext.Send(() => jobForm.OnJobFailedAndUserMadeDecision(jobError));
            jobController.JobsChanged += args => uiContext.Send(() => jobForm.OnJobsChanged(args));
        }

        private static void SetEventHandlers([NotNull] IJobExecutionController jobController,
                                             [NotNull] RootDataProvider rootDataProvider,
                                             IDCUtility dcUtility)
        {
            // Only results of type DC are handled. The DC is fetched again from dcUtility by its
            // Id, and that fetched object is what goes into the data provider, not the result
            // object itself.
            jobController.JobCompleted += (job, result) =>
                {
                    if(result is DC)
                    {
                        var dc = dcUtility.FindDC(((DC)result).Id);
                        rootDataProvider.AddOrUpdate(dc);
                    }
                };
            // The two type checks are independent. A job implementing both IDCJob and
            // IRequestPackageJob may have its DC looked up and added twice, which AddOrUpdate
            // receives as two calls. A null lookup result skips the update.
            jobController.JobFailed += (job, error) =>
                {
                    if(job is IDCJob)
                    {
                        var dcId = ((IDCJob)job).DCId;
                        var dc = dcUtility.FindDC(dcId);
                        if(dc != null)
                            rootDataProvider.AddOrUpdate(dc);
                    }
                    if(job is IRequestPackageJob)
                    {
                        var dcJob = (IRequestPackageJob)job;
                        // A failed package request refreshes its DC only when the package is
                        // flagged as a critical transaction. Other failed requests leave the
                        // provider unchanged.
                        if(dcJob.PackageInfo.IsCriticalTransaction)
                        {
                            var dc = dcUtility.FindDC(dcJob.DCId);
                            if(dc != null)
                                rootDataProvider.AddOrUpdate(dc);
                        }
                    }
                };
        }
    }
}
