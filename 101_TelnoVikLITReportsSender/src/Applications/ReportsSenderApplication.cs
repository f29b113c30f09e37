/*
 * Builds and runs a single-instance desktop application. When the mutex wrapper reports no
 * existing mutex, the constructor does all the setup behind a loading form: it runs database
 * preparation, creates the core, wires the main form to its services, optionally checks for
 * updates, and starts the core and automation. ShowForm then starts automation, shows the main
 * form modally and passes the command-line arguments on to CommandsSender. The constructor stores
 * isInitialInstance, userAcceptedUpdate, mainForm and automationCore, and ShowForm depends on
 * them. Dispose and the finalizer both stop automation and release the mutex.
 */
using System;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow.JobCreation;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoExport;
using TelnoVik.LIT.KELite.Core.Service.AutoUpdate;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.AcceptCommandForm;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;
using TelnoVik.LIT.KELite.Tools.Warrant;
using TelnoVik.LIT.ReportsSender.Automation;
using TelnoVik.LIT.ReportsSender.Automation.Settings;
using TelnoVik.LIT.ReportsSender.AutoUpdate;
using TelnoVik.LIT.ReportsSender.BadDCs;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Data.Counters;
using TelnoVik.LIT.ReportsSender.Fonts;
using TelnoVik.LIT.ReportsSender.Gui.EDOKConnection;
using TelnoVik.LIT.ReportsSender.Gui.Letters;
using TelnoVik.LIT.ReportsSender.Gui.KELiteWebEditor;
using TelnoVik.LIT.ReportsSender.Gui.Questionnaires;
using TelnoVik.LIT.ReportsSender.Jobs;
using TelnoVik.LIT.ReportsSender.Metrics;
using TelnoVik.LIT.ReportsSender.Metrics.DCs.PFR;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Print;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.StartCommands;
using TelnoVik.LIT.ReportsSender.Support;
using TelnoVik.LIT.ReportsSender.Tools;
using TelnoVik.LIT.ReportsSender.AddReports.Commands;
using TelnoVik.LIT.ReportsSender.AddReports;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;
using TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;
using KELite.API;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics;
using KELite.Common.Tools;
using DotNetLib.Windows.Forms;
using System.IO;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    /// <summary>
    /// Overrides ShowForm and Dispose of the Application base. The class owns the core, the main
    /// form, the automation core and the mutex wrapper for the lifetime of the process.
    /// </summary>
    public class ReportsSenderApplication : Application
    {
        /// <summary>
        /// All the work happens in this constructor, and only for the initial instance. In a later
        /// instance core, mainForm and automationCore stay null, and only the mutex wrapper exists.
        /// Most parameters are not used here directly; they are handed on to mainForm.Initialize,
        /// ReportSenderCore or the setup helpers.
        /// </summary>
        public ReportsSenderApplication(
            IDCUtility dcUtility,
            ILicenceInfoProvider licenceInfoProvider,
            Func<IKELiteCore> createCore,
            INotificationBus notificationBus,
            IAutoUpdateService autoUpdateService,
            IInternetConnectionDetector internetConnectionDetector,
            IAutoUpdatesChecker autoUpdatesChecker,
            IAccountUtility accountUtility,
            IDocumentExporter documentExporter,
            ISessionContainerFactory sessionContainerFactory,
            TelnoVik.LIT.ReportsSender.Applications.Configurator.IConfiguratorRunner configuratorRunner,
            [NotNull] TelnoVik.LIT.ReportsSender.Data.IDCDataProviderFilterFactory dataProviderFilterFactory,
            IFssAvailability fssAvailability,
            IDCPresentationFactory presentationFactory,
            TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns.IFnsReportTypeDetector fnsReportTypeDetector,
            IWarrantTypeDetector warrantTypeDetector,
            [NotNull] IPfrBunchDescriptorFactory pfrBunchDescriptorFactory,
            [NotNull] IPfrBunchesValidator pfrBunchesValidator,
            [NotNull] ICommandFactory commandFactory,
            [NotNull] IEmbargoDetector embargoDetector,
            [NotNull] IDBStateDetector dbStateDetector,
            [NotNull] TelnoVik.LIT.ReportsSender.Gui.Letters.IRecipientFinder recipientFinder,
            [NotNull] ILetterContactUtility letterContactUtility,
            [NotNull] IAddressBookControllerFactory addressBookControllerFactory,
            [NotNull] IDocumentsPrinter documentsPrinter,
            [NotNull] IJobErrorPresentationFactory jobErrorPresentationFactory,
            [NotNull] IUserEnvironment userEnvironment,
            [NotNull] IQuestionnaireFormDisplayDetector questionnaireFormDisplayDetector,
            [NotNull] IQuestionnaireFormSingleton questionnaireFormSingleton,
            [NotNull] IKELiteWebEditorExportFormFactory keLiteWebEditorExportFormFactory,
            [NotNull] IKELiteWebEditingPossibilityDetector keLiteWebEditingPossibilityDetector,
            [NotNull] EDOKConnectionFormDisplayDetector edokConnectionFormDisplayDetector,
            [NotNull] EDOKConnectionFormSingleton edokConnectionFormSingleton,
            [NotNull] IPathsProcessor pathsProcessor,
            [NotNull] IFilesAnalyzer filesAnalyzer,
            [NotNull] IDCsAddingFilesGrouper dcsAddingFilesGrouper,
            [NotNull] ILeftPanelDCTypeDetector leftPanelDCTypeDetector,
            [NotNull] IFnsIonPayerOrganizationChecker fnsIonPayerOrganizationChecker,
            [NotNull] IAddStatDCWrapper addStatDCWrapper,
            [NotNull] IAddFnsIonDCWrapper fnsIonDCWrapper,
            [NotNull] IAddedFilesRemover addedFilesRemover,
            [NotNull] IAutomationCoreFactory automationCoreFactory,
            [NotNull] IAutomationSettingsProvider automationSettingsProvider,
            [NotNull] IPFRMetricsSender pfrMetricsSender,
            [NotNull] IAddDocumentExceptionHandlerSelectorFactory addDocumentExceptionHandlerSelectorFactory,
            [NotNull] IAddDocumentForm2Factory addDocumentForm2Factory,
            [NotNull] IDCCommandFactory dcCommandFactory,
            [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider,
            [NotNull] IApplicationConfigurationLocation configurationLocation,
            [NotNull] IPfrLinksGenerator pfrLinksGenerator,
            [NotNull] IRequestDocflowsMetricsSender requestDocflowsMetricsSender,
            [NotNull] IRequestKELiteDocflowJobFactory requestKELiteDocflowJobFactory,
            [NotNull] IAccountPackageMarkService accountPackageMarkService,
            [NotNull] IBadDCInfoPresentationFactory badDCInfoPresentationFactory,
            [NotNull] IBadDCInformationProvider badDCInformationProvider,
            [NotNull] IBadDCsMetricsSender badDCsMetricsSender,
            [NotNull] IRequestFnsForPeriodMetricsSender requestFnsForPeriodMetricsSender,
            [NotNull] IBrowser browser,
            [NotNull] IDrivesLogger drivesLogger,
            [NotNull] IModernFontApplier modernFontApplier,
            [NotNull] IDCTypesPermissions dcTypesPermissions,
            [NotNull] IOpenSupportPageActionFactory openSupportPageActionFactory,
            [NotNull] INotificationsContainerHolder notificationsContainerHolder,
            [NotNull] IPfrMigrationFormFactory pfrMigrationFormFactory,
            [NotNull] IPfrMigrationAvailabilityChecker pfrMigrationAvailabilityChecker,
            [NotNull] IPfrMigrationStatisticsMetricsSender pfrMigrationStatisticsMetricsSender,
            [NotNull] IPfrMigrationMetricsSender pfrMigrationMetricsSender,
            [NotNull] IAccountsLogger accountsLogger,
            [NotNull] IDeprecationWarningAvailability deprecationWarningAvailability,
            [NotNull] INotificationUserControlMetricsSender notificationUserControlMetricsSender)
        {
            // The wrapper is created in every instance, so Dispose and the finalizer can dispose
            // it without a null check. Its name comes from appName, the same value CommandsSender
            // later receives.
            appMutex = new MutexWrapper(appName);
            if (!appMutex.MutexExists())
            {
                // This is set before any step that can throw or return early, so ShowForm runs the
                // main form whenever this branch was entered.
                isInitialInstance = true;

                // The assembly version appears on the loading form and is also passed to the core
                // as the client version.
                string version = GetType().Assembly.GetName().Version.ToString();
                ILicenceInfo licenceInfo = licenceInfoProvider.GetLicenceInfo();

                // The using block disposes the loading form wrapper when setup ends, including the
                // early return after an accepted update.
                using (var loadingFormWrapper = new LoadingFormThreadSafeWrapper(licenceInfo, version))
                {
                    // Both loggers are called through TryLog and their results are ignored, so a
                    // logging problem does not stop start-up.
                    drivesLogger.TryLog();
                    accountsLogger.TryLog();

                    loadingFormWrapper.AnnotateOperation("Подготовка базы данных");
                    // The updates runner gets the loading form through the ShowDialog callback. It
                    // runs before createCore, so the core is only built after this database step.
                    loadingFormWrapper.ShowDialog(form => { UpdatesRunner.Run(form, false, null); });
                    loadingFormWrapper.AnnotateOperation("Инициализация ядра");
                    // The core is created exactly once here and kept in a field, because Dispose
                    // later disposes it.
                    core = createCore();
                    core.AssignClientInfo("KELite.ReportsSender", version);
                    loadingFormWrapper.AnnotateOperation("Инициализация приложения");
                    this.commandFactory = commandFactory;
                    // The main form is created early because the update controller, the job setup
                    // and ReportSenderCore all take it as an argument.
                    mainForm = new MainForm();

                    // Captures the constructor thread's synchronization context. The archive
                    // holder, the data provider, the job setup and the update controller use it to
                    // post work back to that thread.
                    var synchronizationContext = new SynchronizationContextWrapper(SynchronizationContext.Current);

                    var archiveHolder = new ArchiveHolder(synchronizationContext);
                    // The subscription uses a weak reference, so the notification bus by itself
                    // does not keep archiveHolder alive.
                    notificationBus.ForEvent<KELite.Core.Service.Notification.Events.DC.DCsIsArchivedUpdatedEvent>().WeakReference.Subscribe(archiveHolder);

                    // This reads core.DCsStorage, so it must come after createCore.
                    var rootDataProvider = new RootDataProvider(core.DCsStorage, archiveHolder, synchronizationContext);

                    this.presentationFactory = presentationFactory;

                    // This single settings instance drives the auto-update check, the FSS assigner
                    // decision and ReportSenderCore's settings.
                    var coreSettingsProvider = KELiteCoreSettingsProvider.Instance;

                    // Built before the job setup and the main form, because both of them receive
                    // this controller.
                    var autoUpdateController = SetupAutoUpdateController(coreSettingsProvider, reportsSenderSettingsProvider, autoUpdateService, autoUpdatesChecker,
                                                                         synchronizationContext, mainForm, browser);
                    // The job infrastructure built here provides a JobController.
                    // ReportSenderCore, AutoProcessingInitializer and the automation core all
                    // share that one controller.
                    var jobsExecutionStuff = JobExecutionStuffInitializer.Setup(dcUtility, core.JobQueueManager, core.JobBackgroundWorker, rootDataProvider,
                                                                                mainForm, synchronizationContext, notificationBus,
                                                                                autoUpdateController, jobErrorPresentationFactory,
                                                                                reportsSenderSettingsProvider, questionnaireFormDisplayDetector,
                                                                                questionnaireFormSingleton, requestDocflowsMetricsSender, requestKELiteDocflowJobFactory,
                                                                                accountPackageMarkService, browser);
                    // Combines the core, the data provider, the main form and the shared job
                    // controller with the document-adding helpers. Its RetrieveLog is used later
                    // by auto processing.
                    var reportSenderCore = new ReportSenderCore(
                        core, rootDataProvider, mainForm,
                        jobsExecutionStuff.JobController,
                        accountUtility,
                        fnsIonPayerOrganizationChecker,
                        addStatDCWrapper,
                        fnsIonDCWrapper,
                        addedFilesRemover,
                        addDocumentExceptionHandlerSelectorFactory,
                        dcCommandFactory,
                        addDocumentForm2Factory,
                        coreSettingsProvider.Settings);

                    // This overload with arguments only wires dependencies. The parameterless
                    // Initialize is called later, in ShowForm, once the core has been started.
                    mainForm.Initialize(
                        core, reportSenderCore,
                        presentationFactory,
                        sessionContainerFactory,
                        notificationBus, rootDataProvider, synchronizationContext,
                        documentExporter, reportsSenderSettingsProvider, autoUpdateController,
                        jobsExecutionStuff,
                        configuratorRunner,
                        fnsReportTypeDetector,
                        pfrBunchDescriptorFactory,
                        pfrBunchesValidator,
                        commandFactory,
                        embargoDetector, dbStateDetector,
                        recipientFinder,
                        letterContactUtility, addressBookControllerFactory,
                        documentsPrinter,
                        userEnvironment,
                        keLiteWebEditorExportFormFactory,
                        keLiteWebEditingPossibilityDetector,
                        edokConnectionFormDisplayDetector,
                        edokConnectionFormSingleton,
                        pathsProcessor,
                        filesAnalyzer,
                        dcsAddingFilesGrouper,
                        leftPanelDCTypeDetector,
                        addedFilesRemover,
                        pfrMetricsSender,
                        configurationLocation,
                        pfrLinksGenerator,
                        badDCInfoPresentationFactory,
                        badDCInformationProvider,
                        badDCsMetricsSender,
                        requestDocflowsMetricsSender,
                        browser,
                        modernFontApplier,
                        dcTypesPermissions,
                        openSupportPageActionFactory,
                        notificationsContainerHolder,
                        pfrMigrationFormFactory,
                        pfrMigrationAvailabilityChecker,
                        pfrMigrationStatisticsMetricsSender,
                        pfrMigrationMetricsSender,
                        deprecationWarningAvailability,
                        notificationUserControlMetricsSender);

                    // When auto update is disabled, no check runs and userAcceptedUpdate keeps its
                    // default of false.
                    if (coreSettingsProvider.Settings.AutoUpdateSettings.AutoUpdateEnabled)
                        userAcceptedUpdate = CheckForUpdates(loadingFormWrapper, autoUpdateService, autoUpdateController, internetConnectionDetector);

                    // If the user accepts an update, the constructor returns here. The counters,
                    // the FSS assigner, core start, auto processing and the automation core are
                    // all skipped, automationCore stays null, and ShowForm returns false.
                    if (userAcceptedUpdate) return;

                    // Counters are created only after the update decision, so they are never built
                    // for a process that is about to update.
                    CreateAndInitCountersService(rootDataProvider, notificationBus);

                    RunFssCertificateAssigner(coreSettingsProvider.Settings, fssAvailability);

                    // старт ядра
                    new ReportSenderInitializer(core, sessionContainerFactory,
                                                nHibernateService => { rootDataProvider.ReloadActiveDCs(nHibernateService, presentationFactory, dataProviderFilterFactory); },
                                                loadingFormWrapper.AnnotateOperation,
                                                (title, errorDescription) => { ProblemProcessor(loadingFormWrapper, title, errorDescription); },
                                                loadingFormWrapper.ShowDialog)
                        .Initialize();
                    // The initializer above reloads active DCs through rootDataProvider, reports
                    // progress on the loading form and sends problems to ProblemProcessor. Auto
                    // processing is set up after it, logging through reportSenderCore.RetrieveLog
                    // for each DC type.
                    new AutoProcessingInitializer(licenceInfo, core.JobQueueManager,
                                                  dcType => reportSenderCore.RetrieveLog(dcType),
                                                  loadingFormWrapper.AnnotateOperation,
                                                  warrantTypeDetector,
                                                  embargoDetector, automationSettingsProvider, jobsExecutionStuff.JobController).Initialize();

                    // старт характерных приложению служб
                    automationCore = automationCoreFactory.Create(core, jobsExecutionStuff.JobController);

                    // метрика
                    requestFnsForPeriodMetricsSender.TrySubmitSettingsStatistics();
                }
            }
        }

        /// <summary>
        /// Does nothing when FSS is disabled. Otherwise it runs only if certificate auto-assign is
        /// enabled in the core settings. It then shows the assigner application's form with empty
        /// arguments and no parent, and times the run under a named performance logger.
        /// </summary>
        private static void RunFssCertificateAssigner(IKELiteCoreSettings coreSettings, IFssAvailability fssAvailability)
        {
            if (fssAvailability.Disabled)
                return;
            
            if (coreSettings.FssCertificatesAutoAssignEnabled)
                using (Performance.Logger("FssCertificateAssigner.AssignCertificates").Measure())
                    new FssCertificateAssignerApplication().ShowForm(new string[0], null);
        }

        /// <summary>
        /// The counter store is keyed by the DC type of every presentation the factory returns. The
        /// service updates counts from read, archive, removal and creation events. It is fully
        /// re-initialized whenever rootDataProvider raises Rebuilded: each DC becomes a descriptor
        /// of id, type, read flag and archived flag, and rootDataProvider.IsAccepted is passed
        /// along.
        /// </summary>
        private void CreateAndInitCountersService(RootDataProvider rootDataProvider, INotificationBus notificationBus)
        {
            var dcTypes = presentationFactory.GetAll().Select(presentation => presentation.DCType).ToArray();
            ICountersService countersService = new CountersService(new CountersStore(dcTypes, notificationBus));

            // These are weak subscriptions. The Rebuilded lambda below captures countersService,
            // so the service stays reachable as long as rootDataProvider's event holds that
            // handler.
            notificationBus.ForEvent<KELite.Core.Service.Notification.Events.DC.DCsIsReadUpdatedEvent>().WeakReference.Subscribe(countersService);
            notificationBus.ForEvent<KELite.Core.Service.Notification.Events.DC.DCsIsArchivedUpdatedEvent>().WeakReference.Subscribe(countersService);
            notificationBus.ForEvent<KELite.Core.Service.Notification.Events.DC.DCRemovedEvent>().WeakReference.Subscribe(countersService);
            notificationBus.ForEvent<KELite.Core.Service.Notification.Events.DC.DCCreatedEvent>().WeakReference.Subscribe(countersService);

            rootDataProvider.Rebuilded += dcs => countersService.Init(dcs.Select(dc => new KELite.Core.Service.Notification.Events.DC.EventDCDescriptor(dc.Id, dc.DCType, dc.IsRead, dc.IsArchived)), rootDataProvider.IsAccepted);
        }

        /// <summary>
        /// Creates the controller and hooks the checker's KELiteUpdateRequired event.
        /// </summary>
        private static IAutoUpdateController SetupAutoUpdateController(
            [NotNull] KELiteCoreSettingsProvider coreSettingsProvider,
            [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider,
            [NotNull] IAutoUpdateService autoUpdateService,
            [NotNull] IAutoUpdatesChecker autoUpdatesChecker,
            [NotNull] ISynchronizationContext uiContext,
            [NotNull] MainForm mainForm,
            IBrowser browser)
        {
            var autoUpdateController = new AutoUpdateController(coreSettingsProvider, reportsSenderSettingsProvider, autoUpdateService, mainForm, browser);

            autoUpdatesChecker.KELiteUpdateRequired += (autoUpdateInfo, error) =>
                                                       {
                                                           // Posting through uiContext runs ShowMustUpdateForm
                                                           // on the captured context, whatever thread raised
                                                           // the event. The update info and error are passed
                                                           // through unchanged.
                                                           uiContext.Post(new System.Windows.Forms.MethodInvoker(() => autoUpdateController.ShowMustUpdateForm(autoUpdateInfo, error)));
                                                       };

            return autoUpdateController;
        }

        /// <summary>
        /// Returns false without checking when no network is available, and logs the reason.
        /// Otherwise it asks the controller to suggest an update on start-up, using the loading
        /// form's ShowDialog. The result becomes userAcceptedUpdate.
        /// </summary>
        private static bool CheckForUpdates(
            [NotNull] LoadingFormThreadSafeWrapper loadingFormWrapper,
            [NotNull] IAutoUpdateService autoUpdateService,
            [NotNull] IAutoUpdateController autoUpdateController,
            IInternetConnectionDetector internetConnectionDetector)
        {
            ILog logger = LogManager.GetLogger("");
            if (!internetConnectionDetector.IsNetworkAvailable)
            {
                logger.Error("Ошибка при загрузке информации об обновлениях. Отсутствует подключение к интернету.");
                return false;
            }

            loadingFormWrapper.AnnotateOperation("Проверка наличия обновлений");
            // The service is passed as the thread's start argument and cast back inside.
            // Exceptions are caught and logged here, because an exception escaping a thread's
            // delegate would end the process.
            var thread = new Thread(data =>
                                    {
                                        try
                                        {
                                            ((IAutoUpdateService)data).CheckForUpdatesUsingDefaultServer();
                                        }
                                        catch (Exception exception)
                                        {
                                            logger.Error("Ошибка при загрузке информации об обновлениях.", exception);
                                        }
                                    }) {IsBackground = true};
            // IsBackground lets the process exit without waiting for this thread.
            thread.Start(autoUpdateService);
            // The wait is capped at 15 seconds. If Join returns false, the thread is aborted and
            // the suggestion step below still runs.
            if (!thread.Join(TimeSpan.FromSeconds(15)))
                thread.Abort();
            // The suggestion runs whether the check finished, failed or timed out.
            return autoUpdateController.SuggestUpdateOnProgramStartup(loadingFormWrapper.ShowDialog);
        }

        /// <summary>
        /// Converts an initializer problem into UI on the loading form. With no exception it shows
        /// an OK message box, with the Hand icon by default and Exclamation when the severity is
        /// Warning. For example, a Warning without an exception gives an Exclamation box with
        /// ErrorText as the text. When an exception is present, the error info form is shown
        /// instead and the severity is ignored.
        /// </summary>
        private static void ProblemProcessor(LoadingFormThreadSafeWrapper wrapper, string title, ReportSenderInitializer.ErrorDescription errorDescription)
        {
            if (errorDescription.Exception == null)
            {
                var messageBoxIcon = System.Windows.Forms.MessageBoxIcon.Hand;
                if (errorDescription.ProblemServerity == InitializerProblemServerity.Warning)
                    messageBoxIcon = System.Windows.Forms.MessageBoxIcon.Exclamation;
                wrapper.ShowMessageBox(errorDescription.ErrorText, title, System.Windows.Forms.MessageBoxButtons.OK, messageBoxIcon);
            }
            else
                wrapper.ShowErrorInfoForm(title, errorDescription.Exception);
        }

        /// <summary>
        /// Returns false only when an update was accepted, and then it shows nothing and forwards
        /// nothing. Otherwise it returns true. The initial instance first runs the main form until
        /// that form closes.
        /// </summary>
        public override bool ShowForm(string[] args, System.Windows.Forms.Form parent)
        {
            if (userAcceptedUpdate) return false;

            if (isInitialInstance)
            {
                // Automation starts here, not in the constructor, so it only runs once ShowForm is
                // reached.
                automationCore.Start();
                // The parameterless Initialize runs after the constructor's wiring and the core
                // start.
                mainForm.Initialize();
                // Start commands are built from this call's args, so the first instance acts on
                // its own command line.
                mainForm.AddStartCommands(this.commandFactory.Create(args));

                // Blocks until the main form closes. The owned-form cleanup below runs only after
                // that.
                mainForm.ShowDialog();
                // The windows it owns (the job window, the questionnaire) are only hidden once shown.
                // They are disposed here, on the UI thread; a finalizer would take them from their
                // owner on its own thread, which Mono refuses with an unhandled exception.
                foreach (var ownedForm in mainForm.OwnedForms)
                    ownedForm.Dispose();
            }

            // Runs for the initial instance after its main form closes, and for a later instance
            // straight away. The arguments are passed with appName to CommandsSender.
            new CommandsSender().SendCommandsToMainFormInOtherRSProcesses(appName, args);

            return true;
        }

        /// <summary>
        /// Stops automation first, then disposes the core only if it implements IDisposable. The
        /// early return inside try still runs the finally block, so the mutex wrapper is disposed
        /// and the base Dispose is called in every case.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                automationCore?.Stop();
                // The core is null in a non-initial instance, and then no core is disposed here.
                var disposable = core as IDisposable;
                if (disposable == null) return;
                disposable.Dispose();
            }
            finally
            {
                appMutex.Dispose();
                // Suppressing finalization stops the finalizer from stopping automation and
                // disposing the mutex wrapper a second time after Dispose has done both.
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        /// <summary>
        /// The automation core is stopped and the mutex released here only when Dispose was not
        /// called. The null check covers instances where automationCore was never created.
        /// </summary>
        ~ReportsSenderApplication()
        {
            automationCore?.Stop();
            appMutex.Dispose();
        }
        
        /// <summary>
        /// Used both as the mutex name and as the name CommandsSender receives.
        /// </summary>
        private const string appName = "ReportsSender";
        private readonly ICommandFactory commandFactory;
        /// <summary>
        /// Stays false in a non-initial instance. ShowForm then skips the main form and only
        /// forwards the arguments.
        /// </summary>
        private readonly bool isInitialInstance;

        private readonly IKELiteCore core;
        private readonly MainForm mainForm;
        private readonly IDCPresentationFactory presentationFactory;
        /// <summary>
        /// Stays false unless CheckForUpdates ran and returned true. When true, ShowForm returns
        /// false at once.
        /// </summary>
        private readonly bool userAcceptedUpdate;
        private readonly MutexWrapper appMutex;
        /// <summary>
        /// Null in a non-initial instance and after an accepted update, which is why Dispose and
        /// the finalizer use a null-conditional call.
        /// </summary>
        private readonly IAutomationCore automationCore;
    }
}
