/*
 * Main window of the reports sender. It builds the menus, toolbars, split layout and status bar,
 * and wires the services passed to the many-parameter Initialize into the left panel, organization
 * filter, DC list and archive panel. It also rebinds the shared menu items and toolbar buttons to
 * the action set of whichever DC type the user selects. Construction only creates controls; the
 * many-parameter Initialize must run before the form loads, because Load and the handlers use the
 * synchronization context, core and settings providers it stores. On Load it restores the saved
 * layout, runs queued start commands and shows startup notices; on Closing it saves layout,
 * auto-archives and asks the core whether exit may proceed. Start commands from the command line
 * or another launch are deduplicated into one queue and run in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoExport;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.UiCommands;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.AcceptCommandForm;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.LocalInformation;
using TelnoVik.LIT.KELite.Tools.ProcessWrapper;
using TelnoVik.LIT.ReportsSender.Actions;
using TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.AutoUpdate;
using TelnoVik.LIT.ReportsSender.BadDCs;
using TelnoVik.LIT.ReportsSender.Common.Action;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.FeatureNotificationForms;
using TelnoVik.LIT.ReportsSender.Fonts;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.EDOKConnection;
using TelnoVik.LIT.ReportsSender.Gui.KELiteWebEditor;
using TelnoVik.LIT.ReportsSender.Gui.Letters;
using TelnoVik.LIT.ReportsSender.Gui.Windows7TaskBar;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Images.toolBar;
using TelnoVik.LIT.ReportsSender.Jobs;
using TelnoVik.LIT.ReportsSender.Metrics.DCs.PFR;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Print;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;
using TelnoVik.LIT.ReportsSender.StartCommands;
using TelnoVik.LIT.ReportsSender.Support;
using TelnoVik.LIT.ReportsSender.Tools;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics;
using TelnoVik.LIT.ReportsSender.Views.OrganizationFilter;
using TelnoVik.LIT.ReportsSender.Views.Search;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender
{
    /// <summary>
    /// Glue between the designer controls and the action objects; the shared add, check, send,
    /// deliver, printed-forms, archive and edit controls are bound to a different action set each
    /// time the selected DC type changes.
    /// </summary>
    public class MainForm : AcceptCommandForm
    {
        /// <summary>
        /// Shown in place of the DC list when the left panel's filter is an ArchiveFilter. It is
        /// added to the right split panel by InitArchivePanel, not by the designer, and its search
        /// button switches the left panel to its search page.
        /// </summary>
        private readonly ArchivePanel archivePanel = new ArchivePanel();

        private ViewSettingsProvider viewSettingsProvider;
        private IKELiteCore core;
        private IConfiguratorRunner configuratorRunner;
        private ReportSenderCore reportSenderCore;
        private BadDCInfosController badDCInfosController;
        /// <summary>
        /// Pending StartCommand objects. DoAddStartCommands drops a command equal to one still
        /// waiting, but a command already dequeued and run can be queued again later.
        /// </summary>
        private readonly Queue startCommands = new Queue();
        private OrganizationFilterDataProvider organizationFilterDataProvider;
        /// <summary>
        /// Created in Initialize before BuildDataProviders and MainFormActions, both of which
        /// receive it.
        /// </summary>
        private LeftPanelPagesSwitcher leftPanelPagesSwitcher;
        private IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        private IAutoUpdateController autoUpdateController;
        private MainFormActions actions;
        /// <summary>
        /// Read once from settings in Initialize. It sets the visibility of both "for selected
        /// period" items and decides whether the Fns view binds RequestFnsPackagesForPeriodAction.
        /// </summary>
        private bool showRequestFnsNewsForPeriodAction;
        /// <summary>
        /// True while ProcessStartCommands drains the queue; DoAddStartCommands then only enqueues,
        /// and the running loop picks up the new commands.
        /// </summary>
        private bool processingStartCommands;
        /// <summary>
        /// Last size and location seen while the window state was Normal. These are saved instead
        /// of the live Size and Location, so a maximized window stores its restored bounds.
        /// </summary>
        private Size size;
        private Point location;
        private IDCPresentationFactory presentationFactory;
        private ISynchronizationContext synchronizationContext;
        /// <summary>
        /// Set by SetStartupLeftPanelDCType before load; when it has a value, LoadSetting selects
        /// that panel instead of the panel name saved in settings.
        /// </summary>
        private DCType? startupLeftPanelDcType;
        private ICommandFactory commandFactory;
        private IDBStateDetector dbStateDetector;
        private IUserEnvironment userEnvironment;
        private IEDOKConnectionFormDisplayDetector edokConnectionFormDisplayDetector;
        private IEDOKConnectionFormSingleton edokConnectionFormSingleton;
        private IModernFontApplier modernFontApplier;
        private IDCTypesPermissions dcTypesPermissions;
        private IOpenSupportPageActionFactory openSupportPageActionFactory;
        private IBrowser browser;
        private IPfrMigrationFormFactory migrationFormFactory;
        private IPfrMigrationAvailabilityChecker pfrMigrationAvailabilityChecker;
        private IPfrMigrationStatisticsMetricsSender pfrMigrationStatisticsMetricsSender;
        /// <summary>
        /// Created in Initialize only when a deprecation warning or error is reported; otherwise it
        /// stays null.
        /// </summary>
        private DeprecationWarningRibbon deprecationWarningRibbon;
        /// <summary>
        /// Built in the constructor from the window handle, so it exists before either Initialize
        /// runs; the parameterless Initialize and ProcessCommands bring the window forward through
        /// it.
        /// </summary>
        private readonly WindowActivator activator;

        /// <summary>
        /// The controls below are created and laid out by InitializeComponent. Many are shared by
        /// every DC type, and the Setup methods bind them to a different action whenever the
        /// selected view changes.
        /// </summary>
        private MenuItem menuItem14;
        private MenuItem menuItem15;
        private ContextMenu checkButtonMenu;
        private MenuItem checkButtonMenuItem;
        private MenuItem checkWithoutDeliveryButtonMenuItem;
        private ContextMenu sendButtonMenu;
        private MenuItem sendReceiveButtonMenuItem;
        private MenuItem sendButtonMenuItem;
        private MenuItem sendWithCheckErrorsMenuItem;
        private MenuItem checkWithoutDeliveryMainMenuItem;
        private MenuItem sendMainMenuItem;
        private MenuItem sendWithCheckErrorsMainMenuItem;
        private MenuItem checkDocumentMenuItem;
        private MenuItem checkWithoutDeliveryDocumentMenuItem;
        private MenuItem sendDocumentMenuItem;
        private MenuItem sendWithCheckErrorsDocumentMenuItem;
        private MenuItem menuItemDelimeter;
        private MenuItem menuItem2;
        private MenuItem menuItem20;
        private MenuItem archiveDCsMainMenuItemSplitter;
        private MenuItem editColumnsMainMenuItem;
        private MenuItem archiveDCsMainMenuItem;
        private MenuItem archiveDCsDocumentsMenuItem;
        private LeftPanelControl leftPanelControl;
        private MenuItem mainMenuItemAutoArchiveSettings;
        private MenuItem runAutoArchiveMainMenuItem;
        private MenuItem copyToClipboardMenuItem;
        private MenuItem menuItem1;
        private MenuItem menuItem6;
        private MainMenu mainMenu;
        private ImageList imageList24;
        private MenuItem menuItem4;
        private MenuItem addDocumentMainMenuItem;
        private MenuItem addPfrReportDCWithAttachmentsMainMenuItem;
        private MenuItem removeDocumentMainMenuItem;
        private MenuItem menuItem3;
        private MenuItem closeMainMenuItem;
        private MenuItem checkMainMenuItem;
        private ContextMenu documentContextMenu;
        private MenuItem addDocumentDocumentMenuItem;
        private MenuItem menuItem8;
        private MenuItem menuItem11;
        private MenuItem removeDocumentMenuItem;
        private MenuItem selectAllDocumentContextMenuItem;
        private MenuItem menuItem5;
        private MenuItem selectAllMainMenuItem;
        private MenuItem menuItem9;
        private MenuItem aboutMainMenuItem;
        private ToolBar documentToolBar;
        private ToolBar documentRightToolBar;
        private ToolBarButton addDocumentToolBarButton;
        private ToolBarButton removeDocumentToolBarButton;
        private ToolBarButton separator1ToolBarButton;
        private ToolBarButton checkDocumentToolBarButton;
        private ToolBarButton sendReceiveToolBarButton;
        private ToolBarButton separatorRequestPrintedFormsToolBarButton;
        private ToolBarButton requestPrintedFormsToolBarButton;
        private ToolBarButton separatorOrganizationsToolBarButton;
        private ToolBarButton showAccountOrganizationsToolBarButton;
        private ToolBarButton complainToolBarButton;
        private MenuItem deliverButtonMenuItem;
        private MenuItem showDialogMenuItem;
        private ContextMenu sendReceiveMenu;
        private MenuItem menuItem7;
        private MenuItem deliverWithSelectPeriodMenuItem;
        private MenuItem sendReceiveMainMenuItem;
        private MenuItem deliverMainMenuItem;
        private MenuItem deliverWithSelectPeriodMainMenuItem;
        private MenuItem showDialogMainMenuItem;
        private MenuItem menuItem16;
        private MenuItem showBadTransactionInfoDialogMainMenuItem;
        private MenuItem menuItem10;
        private MenuItem userGuideMainMenuItem;
        private MenuItem menuItem13;
        private MenuItem updateMainMenuItem;
        private MenuItem exportDCsMainMenuItem;
        private MenuItem menuItem25;
        private MenuItem menuItem22;
        private MenuItem markAsReadMainMenuItem;
        private MenuItem markAsUnReadMainMenuItem;
        private MenuItem markAsReadDocumentsMenuItem;
        private MenuItem markAsUnReadDocumentsMenuItem;
        private MenuItem markAllAsReadMainMenuItem;
        private MenuItem markAllAsUnreadMainMenuItem;
        private TableLayoutPanel filterPanel;
        private SplitContainer splitContainer1;
        private MenuItem deliverForSelectedPeriodMenuItem;
        private MenuItem deliverForSelectedPeriodMainMenuItem;
        private OrganizationFilterView organizationFilterView;
        private MenuItem exportDocumentsMenuItem;
        private MenuItem archiveSeparatorItem;
        private MenuItem addPfrReportDCWithAttachmentsMenuItem;
        private ContextMenu pfrContextMenu;
        private MenuItem preparePfrReportPfrContextMenuItem;
        private MenuItem menuItemShowAccountOrganizationsForm;
        private MenuItem menuItemShowConnectionSettingsForm;
        private MenuItem menuItemShowDbSettingsForm;
        private MenuItem menuItemShowSelectOperatorForm;
        private IContainer components;
        private MenuItem printDocumentsMainMenuItem;
        private MenuItem menuItem12;
        /// <summary>
        /// Hosts the DC list view; BuildDataProviders initializes it, and UpdateSpecialPanels hides
        /// it while the archive filter is selected.
        /// </summary>
        private DCListPanel dcListPanel;
        private MenuItem requestPrintedFormsMenuItemDelimiter;
        private MenuItem requestPrintedFormsMenuItem;
        private MenuItem requestPrintedFormsDocumentMenuItem;
        private MenuItem requestPrintedFormsDocumentMenuItemDelimiter;
        private MenuItem menuItem17;
        private ToolBarButton addPfrReportDCWithAttachmentsToolBarButton;
        private TableLayoutPanel buttonToolbarTableLayoutPanel;
        private ToolBarButton editDCToolBarButton;
        private MenuItem editDCMainMenutem;
        private MenuItem editDCContextMenuItem;
        private MenuItem pfrMigrationMenuItem;

        public MainForm()
        {
            InitializeComponent();
            // ReSharper disable once PossibleNullReferenceException
            Icon = ReportsSenderImagesAccessor.MainIcon.Icon;
            // Replaces the designer images before AdjustMinimumSize measures the toolbar buttons.
            InitializeToolBars();
            // These minimums override the designer's Panel1MinSize of 270.
            splitContainer1.Panel1MinSize = 300;
            splitContainer1.Panel2MinSize = 400;
            // Reading Handle forces the native window to be created here, during construction, so
            // the activator and the taskbar configuration have a handle to work with.
            activator = new WindowActivator(Handle);
            // Runs after the toolbar is built so the buttons have widths to sum.
            AdjustMinimumSize();
        }

        /// <summary>
        /// Stores the services and wires the form in a fixed order: title, left panel and
        /// organization filter, view settings, archive panel, bad-DC controller, data provider
        /// chain, actions and their bindings, status bar and taskbar, and the optional deprecation
        /// ribbon. It must run after construction and before the form loads, since Load and the
        /// event handlers read the fields set here.
        /// </summary>
        public void Initialize([NotNull] IKELiteCore keliteCore,
                               [NotNull] ReportSenderCore reportSenderCore,
                               IDCPresentationFactory anPresentationFactory,
                               ISessionContainerFactory sessionContainerFactory,
                               INotificationBus notificationBus,
                               RootDataProvider rootDataProvider,
                               [NotNull] ISynchronizationContext anSynchronizationContext,
                               [NotNull] IDocumentExporter documentExporter,
                               [NotNull] IReportsSenderSettingsProvider anReportsSenderSettingsProvider,
                               [NotNull] IAutoUpdateController anAutoUpdateController,
                               JobsExecutionStuff jobsExecutionStuff,
                               IConfiguratorRunner configuratorRunner,
                               IFnsReportTypeDetector fnsReportTypeDetector,
                               [NotNull] IPfrBunchDescriptorFactory pfrBunchDescriptorFactory,
                               [NotNull] IPfrBunchesValidator pfrBunchesValidator,
                               [NotNull] ICommandFactory commandFactory,
                               [NotNull] IEmbargoDetector embargoDetector,
                               [NotNull] IDBStateDetector dbStateDetector,
                               [NotNull] IRecipientFinder recipientFinder,
                               [NotNull] ILetterContactUtility letterContactUtility,
                               [NotNull] IAddressBookControllerFactory addressBookControllerFactory,
                               [NotNull] IDocumentsPrinter documentsPrinter,
                               [NotNull] IUserEnvironment userEnvironment,
                               [NotNull] IKELiteWebEditorExportFormFactory keLiteWebEditorExportFormFactory,
                               [NotNull] IKELiteWebEditingPossibilityDetector keLiteWebEditingPossibilityDetector,
                               [NotNull] IEDOKConnectionFormDisplayDetector connectionFormDisplayDetector,
                               [NotNull] IEDOKConnectionFormSingleton connectionFormSingleton,
                               [NotNull] IPathsProcessor pathsProcessor,
                               [NotNull] IFilesAnalyzer filesAnalyzer,
                               [NotNull] IDCsAddingFilesGrouper dcsAddingFilesGrouper,
                               [NotNull] ILeftPanelDCTypeDetector leftPanelDCTypeDetector,
                               [NotNull] IAddedFilesRemover addedFilesRemover,
                               [NotNull] IPFRMetricsSender pfrMetricsSender,
                               [NotNull] IApplicationConfigurationLocation configurationLocation,
                               [NotNull] IPfrLinksGenerator pfrLinksGenerator,
                               [NotNull] IBadDCInfoPresentationFactory badDCInfoPresentationFactory,
                               [NotNull] IBadDCInformationProvider badDCInformationProvider,
                               [NotNull] IBadDCsMetricsSender badDCsMetricsSender,
                               [NotNull] IRequestDocflowsMetricsSender requestDocflowsMetricsSender,
                               [NotNull] IBrowser browser,
                               [NotNull] IModernFontApplier modernFontApplier,
                               [NotNull] IDCTypesPermissions dcTypesPermissions,
                               [NotNull] IOpenSupportPageActionFactory openSupportPageActionFactory,
                               [NotNull] INotificationsContainerHolder notificationsContainerHolder,
                               [NotNull] IPfrMigrationFormFactory migrationFormFactory,
                               [NotNull] IPfrMigrationAvailabilityChecker pfrMigrationAvailabilityChecker,
                               [NotNull] IPfrMigrationStatisticsMetricsSender pfrMigrationStatisticsMetricsSender,
                               [NotNull] IPfrMigrationMetricsSender pfrMigrationMetricsSender,
                               [NotNull] IDeprecationWarningAvailability deprecationWarningAvailability,
                               [NotNull] INotificationUserControlMetricsSender notificationUserControlMetricsSender
        )
        {
            // Fields are assigned first because the helpers called below, such as
            // BindLeftPanelControl, read them directly instead of taking parameters.
            this.pfrMigrationStatisticsMetricsSender = pfrMigrationStatisticsMetricsSender;
            this.migrationFormFactory = migrationFormFactory;
            this.pfrMigrationAvailabilityChecker = pfrMigrationAvailabilityChecker;
            this.browser = browser;
            this.openSupportPageActionFactory = openSupportPageActionFactory;
            core = keliteCore;
            this.reportSenderCore = reportSenderCore;
            this.configuratorRunner = configuratorRunner;
            this.dbStateDetector = dbStateDetector;
            presentationFactory = anPresentationFactory;
            synchronizationContext = anSynchronizationContext;
            reportsSenderSettingsProvider = anReportsSenderSettingsProvider;
            autoUpdateController = anAutoUpdateController;
            this.commandFactory = commandFactory;
            this.userEnvironment = userEnvironment;

            // The version is appended to the designer title first, then the licence postfix.
            ApplyClientVersionInfo(core.ClientVersion);
            ApplyLicenceInfo(core.LicenceInfo);
            ApplyDebugInfo(core.LicenceInfo);
            // The filter view is initialized before its DataProvider is read a few lines below and
            // before the left panel is bound.
            organizationFilterView.Initialize(leftPanelControl, anPresentationFactory, synchronizationContext);
            BindLeftPanelControl(sessionContainerFactory, notificationBus);
            organizationFilterDataProvider = organizationFilterView.DataProvider;
            // Must exist before BuildDataProviders, which passes it to dcListPanel.Initialize, and
            // before LoadSetting reads its FormSettings.
            viewSettingsProvider = new ViewSettingsProvider(configurationLocation.ReportsSenderExeFormsFile.GetPath(), this, anPresentationFactory);
            showRequestFnsNewsForPeriodAction = reportsSenderSettingsProvider.Settings.ShowRequestFnsNewsForPeriodAction;
            leftPanelPagesSwitcher = new LeftPanelPagesSwitcher(leftPanelControl, notificationBus, organizationFilterDataProvider);
            organizationFilterDataProvider.Activate();
            // Puts the archive panel next to the DC list in the right split panel;
            // UpdateSpecialPanels shows one of the two at a time.
            InitArchivePanel();
            // Created before BuildDataProviders, which gives it the root data provider, and before
            // MainFormActions, which receives it.
            badDCInfosController = new BadDCInfosController(keliteCore.BadDCCore,
                                                            reportSenderCore,
                                                            badDCInfoPresentationFactory,
                                                            badDCInformationProvider,
                                                            badDCsMetricsSender);
            // Builds the provider chain and initializes dcListPanel; the actions read
            // dcListPanel.DCListView next, so this call has to come first.
            BuildDataProviders(rootDataProvider,
                               notificationBus,
                               embargoDetector,
                               documentsPrinter,
                               pathsProcessor,
                               filesAnalyzer,
                               dcsAddingFilesGrouper,
                               leftPanelDCTypeDetector,
                               badDCsMetricsSender);
            // MainFormActions holds every action that the menus, toolbar buttons and hotkeys are
            // bound to; nothing can be bound until it exists.
            actions = new MainFormActions(this,
                                          reportSenderCore,
                                          leftPanelControl,
                                          badDCInfosController,
                                          dcListPanel.DCListView,
                                          leftPanelPagesSwitcher,
                                          reportsSenderSettingsProvider,
                                          anSynchronizationContext,
                                          anPresentationFactory,
                                          documentExporter,
                                          sessionContainerFactory,
                                          jobsExecutionStuff.JobForm,
                                          configuratorRunner,
                                          fnsReportTypeDetector,
                                          pfrBunchDescriptorFactory,
                                          pfrBunchesValidator,
                                          embargoDetector,
                                          recipientFinder,
                                          letterContactUtility,
                                          addressBookControllerFactory,
                                          documentsPrinter,
                                          pathsProcessor,
                                          filesAnalyzer,
                                          dcsAddingFilesGrouper,
                                          leftPanelDCTypeDetector,
                                          addedFilesRemover,
                                          keLiteWebEditorExportFormFactory,
                                          keLiteWebEditingPossibilityDetector,
                                          pfrMetricsSender,
                                          pfrLinksGenerator,
                                          requestDocflowsMetricsSender,
                                          dcTypesPermissions,
                                          openSupportPageActionFactory,
                                          migrationFormFactory,
                                          pfrMigrationMetricsSender,
                                          browser);

            // Binds the type-independent actions and the hotkeys, and makes the Fns action set the
            // default binding.
            BuildActions();
            // The Deliver submenus are filled lazily. The toolbar drop-down copy rebuilds its
            // items each time its context menu pops up. The main-menu copy rebuilds on each view
            // selection and whenever its parent menu is selected, so both list the request actions
            // for the current state.
            MenuItemsBuilder deliverButtonMenuItemsBuilder = new MenuItemsBuilder(deliverButtonMenuItem.MenuItems, () => actions.GetRequestPackagesActions(requestDocflowsMetricsSender, embargoDetector));
            deliverButtonMenuItem.Parent.GetContextMenu().Popup += delegate { deliverButtonMenuItemsBuilder.BuildMenuItems(); };
            MenuItemsBuilder deliverMainMenuItemsBuilder = new MenuItemsBuilder(deliverMainMenuItem.MenuItems, () => actions.GetRequestPackagesActions(requestDocflowsMetricsSender, embargoDetector));
            leftPanelControl.OnViewSelected += delegate { deliverMainMenuItemsBuilder.BuildMenuItems(); };
            // These OnViewSelected handlers are added after the ones in BindLeftPanelControl.
            // Multicast handlers run in subscription order, so the main-menu Deliver items are
            // rebuilt only after the actions have been rebound for the new DC type.
            leftPanelControl.OnViewSelected += (sender, args) => notificationsContainerHolder.ChangeVisibility(sender);
            ((MenuItem)deliverMainMenuItem.Parent).Select += delegate { deliverMainMenuItemsBuilder.BuildMenuItems(); };

            // The status bar item opens the job window either normally or on its error tab.
            var jobExecutionView = new JobExecutionStatusBarView(
                actions.ShowJobBackgroundWorkerFormAction,
                actions.ShowJobBackgroundWorkerFormAtErrorTabAction);

            // Links the status bar view to the job controller; updates go through the
            // synchronization context.
            new JobExecutionStatusBarPresenter(jobExecutionView, jobsExecutionStuff.JobController, synchronizationContext);
            InitializeStatusBar(jobExecutionView);

            // Ties this window's taskbar button to the job controller through the window handle.
            TaskBarControllerConfigurator.Configure(Handle, jobsExecutionStuff.JobController);

            edokConnectionFormDisplayDetector = connectionFormDisplayDetector;
            edokConnectionFormSingleton = connectionFormSingleton;
            this.modernFontApplier = modernFontApplier;
            this.dcTypesPermissions = dcTypesPermissions;
            // The ribbon appears when either a warning or an error is reported, and it receives
            // the availability object itself.
            if (deprecationWarningAvailability.IsWarning() || deprecationWarningAvailability.IsError())
            {
                deprecationWarningRibbon = new DeprecationWarningRibbon(browser, deprecationWarningAvailability,
                    notificationUserControlMetricsSender);
                deprecationWarningRibbon.Dock = DockStyle.Top;
                deprecationWarningRibbon.Location = new Point(0, 0);
                deprecationWarningRibbon.Name = "deprecationWarningRibbon";
                Controls.Add(deprecationWarningRibbon);
            }
        }

        /// <summary>
        /// Returns a fresh settings object filled from the current window. If the form is not
        /// visible, InitMainFormSettings returns early and every field stays at its default.
        /// </summary>
        public MainFormSettings GetSettingsFromView()
        {
            var settings = new MainFormSettings();
            InitMainFormSettings(settings);
            return settings;
        }

        /// <summary>
        /// Public entry for queuing start commands; they run at once unless a drain is already in
        /// progress.
        /// </summary>
        public void AddStartCommands(IEnumerable<StartCommand> commands)
        {
            DoAddStartCommands(commands);
        }

        /// <summary>
        /// Sends window activation through synchronizationContext, which only the many-parameter
        /// Initialize sets, so that overload must have run first.
        /// </summary>
        public void Initialize()
        {
            synchronizationContext.Send(new MethodInvoker(() => activator.ActivateWindow()));
        }

        /// <summary>
        /// Only takes effect if called before Load, since LoadSetting reads the value once.
        /// </summary>
        public void SetStartupLeftPanelDCType(DCType dcType)
        {
            startupLeftPanelDcType = dcType;
        }

        /// <summary>
        /// Handles commands from another launch. Only arguments addressed to the app name
        /// "ReportsSender" are processed, and any other name is ignored. The window is brought
        /// forward first, then the parsed commands join the start queue.
        /// </summary>
        protected override void ProcessCommands(CommandsArguments commandsArguments)
        {
            if (commandsArguments.AppName == "ReportsSender")
            {
                activator.ActivateWindow();
                DoAddStartCommands(commandFactory.Create(commandsArguments.Args));
            }
        }

        /// <summary>
        /// The minimum width is the summed width of the main toolbar's buttons plus 180, and it is
        /// raised only if wider than the current minimum. Buttons totalling 900 give 1080, which
        /// replaces the designer's 1024; a total of 800 gives 980, and the minimum stays 1024.
        /// </summary>
        private void AdjustMinimumSize()
        {
            int toolBarSize = documentToolBar.Buttons.Cast<ToolBarButton>().Sum(button => button.Rectangle.Width) + 180;
            if (MinimumSize.Width < toolBarSize)
                MinimumSize = new Size(toolBarSize, MinimumSize.Height);
        }

        /// <summary>
        /// Initializes the left panel and subscribes the first two view-selection handlers: one
        /// rebinds actions for the selected DC type, the other may show the EDOK connection form.
        /// Unread-count update events from the bus reach the left panel through the synchronization
        /// context.
        /// </summary>
        private void BindLeftPanelControl(ISessionContainerFactory sessionContainerFactory, [NotNull] INotificationBus notificationBus)
        {
            leftPanelControl.Initialize(sessionContainerFactory, presentationFactory, synchronizationContext, reportsSenderSettingsProvider);
            leftPanelControl.OnViewSelected += statusFilterDataProvider_OnViewSelected;
            leftPanelControl.OnViewSelected += ShowEDOKConnectionForm;
            notificationBus.ForEvent<UnReadCountProbablyUpdatedEvent>().WeakReference.InContext(synchronizationContext).Subscribe(leftPanelControl);
        }

        /// <summary>
        /// The status bar is built in code: a label with Spring set fills the free width, which
        /// pushes the job execution item to the right end.
        /// </summary>
        private void InitializeStatusBar(ToolStripItem jobExecutionView)
        {
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Parent = this;
            statusStrip.AutoSize = true;
            statusStrip.Dock = DockStyle.Bottom;
            ToolStripStatusLabel statusLabel = new ToolStripStatusLabel { Spring = true };
            statusStrip.Items.AddRange(new[] { statusLabel, jobExecutionView });
        }

        private void ApplyClientVersionInfo([NotNull] Version clientVersion)
        {
            Text = Text + string.Format(" v{0}.{1}.{2}", clientVersion.Major, clientVersion.Minor, clientVersion.Build);
        }

        /// <summary>
        /// Appended after the version text, separated by one space.
        /// </summary>
        private void ApplyLicenceInfo([NotNull] ILicenceInfo licenceInfo)
        {
            Text = Text + " " + licenceInfo.MainWindowTitlePostFix;
        }

        private void ApplyDebugInfo(ILicenceInfo licenceInfo)
        {
        }

        /// <summary>
        /// Clears the images loaded from the designer resource stream and refills the list in a
        /// fixed order. The ImageIndex values on the buttons point into this order: 0 Add, 1
        /// Delete, 2 CheckIt, 4 Deliver (used by the send-and-receive button), 10 OrgDetails, 11
        /// Feedback and 12 RequestPrintedForm. Inserting or reordering an image here shifts every
        /// later index.
        /// </summary>
        private void InitializeToolBars()
        {
            // ReSharper disable PossibleNullReferenceException
            ImageList.ImageCollection images = imageList24.Images;
            images.Clear();

            images.Add(ToolBarImagesAccessor.Add.Middle);
            images.Add(ToolBarImagesAccessor.Delete.Middle);
            images.Add(ToolBarImagesAccessor.CheckIt.Middle);
            images.Add(ToolBarImagesAccessor.SendIt.Middle);
            images.Add(ToolBarImagesAccessor.Deliver.Middle);
            images.Add(ToolBarImagesAccessor.Archive.Middle);
            images.Add(ToolBarImagesAccessor.Archive_In.Middle);
            images.Add(ToolBarImagesAccessor.Archive_Out.Middle);
            images.Add(ToolBarImagesAccessor.Reply.Middle);
            images.Add(ToolBarImagesAccessor.Letter.Middle);
            images.Add(ToolBarImagesAccessor.OrgDetails.Middle);
            images.Add(ToolBarImagesAccessor.Feedback.Middle);
            images.Add(ToolBarImagesAccessor.RequestPrintedForm.Middle);
            images.Add(ToolBarImagesAccessor.Attachment.Middle);
            images.Add(ToolBarImagesAccessor.Edit.Middle);

            // Adds an invisible drop-down-style button after the right toolbar's designer button.
            documentRightToolBar.Buttons.Add(new ToolBarButton { Style = ToolBarButtonStyle.DropDownButton, Visible = false });
        }

        private void InitArchivePanel()
        {
            // The archive panel's search button switches the left panel to its search page.
            archivePanel.ButtonSearch.Click += ButtonSearch_Click;
            archivePanel.Dock = DockStyle.Fill;
            splitContainer1.Panel2.Controls.Add(archivePanel);
        }

        /// <summary>
        /// Builds the data provider chain: the root feeds the organization filter, the filter feeds
        /// the left panel's views, and those feed the DC list provider. Search providers hang
        /// directly off the root, so the organization filter does not narrow search results.
        /// Archive changes on the root are forwarded to the left panel.
        /// </summary>
        private void BuildDataProviders(RootDataProvider rootDataProvider,
                                        [NotNull] INotificationBus notificationBus,
                                        IEmbargoDetector embargoDetector,
                                        [NotNull] IDocumentsPrinter documentsPrinter,
                                        IPathsProcessor pathsProcessor,
                                        IFilesAnalyzer filesAnalyzer,
                                        IDCsAddingFilesGrouper dcsAddingFilesGrouper,
                                        ILeftPanelDCTypeDetector leftPanelDCTypeDetector,
                                        IBadDCsMetricsSender badDCsMetricsSender)
        {
            rootDataProvider.ArchiveChanged += leftPanelControl.ArchiveChanged;
            // Every search provider in the left panel's search panel is bound to the root
            // provider.
            leftPanelControl.SearchPanel.ForeachProvider(searchProvider => BindSearchDataProvider(rootDataProvider, searchProvider, notificationBus));

            // Order matters here: the organization filter gets its parent before it becomes the
            // parent of the left panel views, and the DC list provider is created before it is set
            // as their child.
            organizationFilterDataProvider.SetParentDataProvider(rootDataProvider);
            leftPanelControl.SetParentDataProviderAndBusForViews(organizationFilterDataProvider, notificationBus);
            DCListDataProvider dcActionsDataProvider = dcListPanel.InitDataProvider(notificationBus, synchronizationContext);
            leftPanelControl.SetChildProvider(dcActionsDataProvider);
            // Each filter change decides whether the DC list or the archive panel is shown.
            leftPanelControl.FilterSelected += UpdateSpecialPanels;

            // Processes files added to the list; it receives the pages switcher and this form as
            // well as the file-handling services.
            DCsAddingFilesProcessor addingService = new DCsAddingFilesProcessor(embargoDetector,
                                                                                pathsProcessor,
                                                                                filesAnalyzer,
                                                                                dcsAddingFilesGrouper,
                                                                                reportSenderCore,
                                                                                leftPanelDCTypeDetector,
                                                                                leftPanelPagesSwitcher,
                                                                                this);

            dcListPanel.Initialize(reportSenderCore,
                                   documentContextMenu,
                                   addingService,
                                   viewSettingsProvider,
                                   organizationFilterDataProvider,
                                   leftPanelControl,
                                   presentationFactory,
                                   core.DCCommonCore,
                                   core.BadDCCore,
                                   configuratorRunner,
                                   documentsPrinter,
                                   reportsSenderSettingsProvider,
                                   badDCsMetricsSender,
                                   browser);
            // Set last, once the chain is in place.
            badDCInfosController.RootDataProvider = rootDataProvider;
        }

        /// <summary>
        /// Exactly one of the two panels is made visible: the archive panel for an ArchiveFilter,
        /// and the DC list for any other filter.
        /// </summary>
        private void UpdateSpecialPanels(IFilter filter)
        {
            dcListPanel.Visible = !(filter is ArchiveFilter);
            archivePanel.Visible = filter is ArchiveFilter;
        }

        /// <summary>
        /// Search providers take the root as their parent, not the organization filter. Activating
        /// one redirects the DC list to it. DC removal and read-state events reach the provider on
        /// the synchronization context, so open results follow changes made elsewhere.
        /// </summary>
        private void BindSearchDataProvider(IDCDataProvider rootDataProvider, SearchDataProvider searchDataProvider, INotificationBus notificationBus)
        {
            searchDataProvider.ReportSenderCore = reportSenderCore;
            searchDataProvider.SetParentDataProvider(rootDataProvider);
            searchDataProvider.Activated += searchDataProvider_ViewActivated;
            notificationBus.ForEvent<DCRemovedEvent>().WeakReference.InContext(synchronizationContext).Subscribe(searchDataProvider);
            notificationBus.ForEvent<DCsIsReadUpdatedEvent>().WeakReference.InContext(synchronizationContext).Subscribe(searchDataProvider);
        }

        /// <summary>
        /// Hides the items that only some types use, binds the actions whose controls are the same
        /// for every DC type, sets the visibility of the period and migration items, applies the
        /// Fns bindings as the default and assigns hotkeys.
        /// </summary>
        private void BuildActions()
        {
            HideControls();
            // The bindings from here to the support button are not touched by any Setup method, so
            // they stay for every DC type.
            actions.EditColumnsAction.SetControlComponents(editColumnsMainMenuItem);

            actions.UpdateDCsAction.SetControlComponents(updateMainMenuItem);
            actions.RemoveSelectedDCsAction.SetControlComponents(removeDocumentToolBarButton, removeDocumentMainMenuItem, removeDocumentMenuItem);

            actions.MarkAsReadAction.SetControlComponents(markAsReadMainMenuItem, markAsReadDocumentsMenuItem);
            actions.MarkAsUnReadAction.SetControlComponents(markAsUnReadMainMenuItem, markAsUnReadDocumentsMenuItem);
            actions.MarkAllAsReadAction.SetControlComponents(GetChangeReadStateForAllMenuItems(true));
            actions.MarkAllAsUnreadAction.SetControlComponents(GetChangeReadStateForAllMenuItems(false));

            actions.AutoArchiveAction.SetControlComponents(runAutoArchiveMainMenuItem);
            actions.AutoArchiveSettingsAction.SetControlComponents(mainMenuItemAutoArchiveSettings);

            actions.SelectAllDCsAction.SetControlComponents(selectAllMainMenuItem, selectAllDocumentContextMenuItem);

            actions.ShowUserGuideAction.SetControlComponents(userGuideMainMenuItem);
            actions.CopyToClipboardAction.SetControlComponents(copyToClipboardMenuItem);

            actions.ShowBadDCInfosDialogAction.SetControlComponents(showBadTransactionInfoDialogMainMenuItem);
            actions.ShowJobBackgroundWorkerFormAction.SetControlComponents(showDialogMenuItem, showDialogMainMenuItem);
            actions.ExportDCsAction.SetControlComponents(exportDCsMainMenuItem);
            actions.PrintDocumentsAction.SetControlComponents(printDocumentsMainMenuItem);

            actions.ShowAccountOrganizationsFormAction.SetControlComponents(menuItemShowAccountOrganizationsForm, showAccountOrganizationsToolBarButton);
            actions.ShowConnectionSettingsDialogAction.SetControlComponents(menuItemShowConnectionSettingsForm);
            actions.ShowDbSettingsFormAction.SetControlComponents(menuItemShowDbSettingsForm);
            actions.ShowSelectOperatorFormAction.SetControlComponents(menuItemShowSelectOperatorForm);

            actions.ExportDocumentsAction.SetControlComponents(exportDocumentsMenuItem);

            actions.OpenSupportPageAction.SetControlComponents(complainToolBarButton);

            {
                // The period items follow the setting read in Initialize; the migration item is
                // shown only when migration is available.
                deliverForSelectedPeriodMenuItem.Visible = showRequestFnsNewsForPeriodAction;
                deliverForSelectedPeriodMainMenuItem.Visible = showRequestFnsNewsForPeriodAction;
                pfrMigrationMenuItem.Visible = pfrMigrationAvailabilityChecker.IsAvailable();
                // The Fns bindings stay the default until a view is selected and
                // statusFilterDataProvider_OnViewSelected rebinds for its type.
                SetupMnsReportDCActions();

                // One key is given to the matching action of several DC types: Insert for add, F6
                // for check, F7 for send and F9 for archive. The without-delivery variants get the
                // same key with extra HotKey flags.
                actions.AddFnsReportDCsAction.SetHotKey(new HotKey(Keys.Insert));
                actions.AddStatReportDCsAction.SetHotKey(new HotKey(Keys.Insert));
                actions.AddPfrReportDCsAction.SetHotKey(new HotKey(Keys.Insert));
                actions.AddPfrReportDCWithAttachmentsAction.SetHotKey(new HotKey(Keys.Insert, true));
                actions.RemoveSelectedDCsAction.SetHotKey(new HotKey(Keys.Delete));
                actions.SelectAllDCsAction.SetHotKey(new HotKey(Keys.A, true));
                actions.ShowUserGuideAction.SetHotKey(new HotKey(Keys.F1));
                actions.UpdateDCsAction.SetHotKey(new HotKey(Keys.F5));
                actions.CheckAndDeliverFnsReportAction.SetHotKey(new HotKey(Keys.F6));
                actions.CheckFnsReportWithoutDeliveryCsAction.SetHotKey(new HotKey(Keys.F6, false, false, true));
                actions.CheckAndDeliverIonRequestAction.SetHotKey(new HotKey(Keys.F6));
                actions.CheckIonRequestWithoutDeliveryCsAction.SetHotKey(new HotKey(Keys.F6, false, false, true));
                actions.CheckPfrReportAction.SetHotKey(new HotKey(Keys.F6, false, false, false));
                actions.SendAndDeliverFnsReportAction.SetHotKey(new HotKey(Keys.F7));
                actions.SendAndDeliverFssRequestAction.SetHotKey(new HotKey(Keys.F7));
                actions.SendAndDeliverStatReportAction.SetHotKey(new HotKey(Keys.F7));
                actions.SendFnsReportWithoutDeliveryAction.SetHotKey(new HotKey(Keys.F7, false, false, true));
                actions.SendFssRequestWithoutDeliveryAction.SetHotKey(new HotKey(Keys.F7, false, false, true));
                actions.SendStatReportWithoutDeliveryAction.SetHotKey(new HotKey(Keys.F7, false, false, true));
                actions.FnsArchiveAction.SetHotKey(new HotKey(Keys.F9));
                actions.PfrArchiveAction.SetHotKey(new HotKey(Keys.F9));
                actions.FnsIonArchiveAction.SetHotKey(new HotKey(Keys.F9));
                actions.Fns534SubmissionArchiveAction.SetHotKey(new HotKey(Keys.F9));
                actions.StatArchiveAction.SetHotKey(new HotKey(Keys.F9));
                actions.SfrArchiveAction.SetHotKey(new HotKey(Keys.F9));
                actions.FssArchiveAction.SetHotKey(new HotKey(Keys.F9));
                actions.PrintDocumentsAction.SetHotKey(new HotKey(Keys.P, true));
                actions.CopyToClipboardAction.SetHotKey(new HotKey(Keys.C, true));
            }
        }

        /// <summary>
        /// These items are bound only by some Setup methods: the with-attachments items only for
        /// Pfr, send-despite-errors only for Stat, and edit only for Fns and Stat. They therefore
        /// start hidden.
        /// </summary>
        private void HideControls()
        {
            Hide(addPfrReportDCWithAttachmentsMenuItem, addPfrReportDCWithAttachmentsMainMenuItem,
                sendWithCheckErrorsMenuItem, sendWithCheckErrorsMainMenuItem, sendWithCheckErrorsDocumentMenuItem,
                editDCContextMenuItem, editDCMainMenutem);
        }

        private void Hide(params MenuItem[] menuItems)
        {
            menuItems.ForEach(menuItem => menuItem.Visible = false);
        }

        /// <summary>
        /// Collects the left panel's mark-all items for the given state and appends the matching
        /// main-menu item, so one action drives all of them.
        /// </summary>
        private MenuItem[] GetChangeReadStateForAllMenuItems(bool markAsRead)
        {
            return new List<MenuItem>(leftPanelControl.GetChangeReadStateForAllMenuItems(markAsRead))
            {
                markAsRead ? markAllAsReadMainMenuItem : markAllAsUnreadMainMenuItem
            }.ToArray();
        }

        /// <summary>
        /// The toolbar drop-down and main-menu Deliver submenus share visibility; every Setup
        /// method here turns them on.
        /// </summary>
        private void SetCascadedDeliveryMenuVisible(bool visible)
        {
            deliverButtonMenuItem.Visible = visible;
            deliverMainMenuItem.Visible = visible;
        }

        /// <summary>
        /// Fns view. Add is a push button, and check is a drop-down over checkButtonMenu, which
        /// holds check-with-delivery and check-without-delivery. The for-period request action is
        /// bound only when the setting enables it, and the migration action only when migration is
        /// available.
        /// </summary>
        private void SetupMnsReportDCActions()
        {
            SetCascadedDeliveryMenuVisible(true);
            addDocumentToolBarButton.Style = ToolBarButtonStyle.PushButton;
            checkDocumentToolBarButton.Style = ToolBarButtonStyle.DropDownButton;
            checkDocumentToolBarButton.DropDownMenu = checkButtonMenu;
            actions.AddFnsReportDCsAction.SetControlComponents(addDocumentToolBarButton, addDocumentMainMenuItem, addDocumentDocumentMenuItem);
            actions.CheckAndDeliverFnsReportAction.SetControlComponents(checkMainMenuItem, checkDocumentToolBarButton, checkButtonMenuItem, checkDocumentMenuItem, menuItemDelimeter);
            actions.CheckFnsReportWithoutDeliveryCsAction.SetControlComponents(checkWithoutDeliveryButtonMenuItem, checkWithoutDeliveryDocumentMenuItem, checkWithoutDeliveryMainMenuItem, menuItemDelimeter);
            actions.SendAndDeliverFnsReportAction.SetControlComponents(sendReceiveToolBarButton, sendReceiveButtonMenuItem, sendReceiveMainMenuItem);
            actions.SendFnsReportWithoutDeliveryAction.SetControlComponents(sendButtonMenuItem, sendDocumentMenuItem, sendMainMenuItem);
            actions.RequestFnsPackagesWithSelectPeriodAction.SetControlComponents(deliverWithSelectPeriodMenuItem, deliverWithSelectPeriodMainMenuItem);
            SetPrintedFormsActionControlComponents(actions.RequestFnsPrintedFormsAction);
            actions.FnsArchiveAction.SetControlComponents(archiveDCsDocumentsMenuItem, archiveDCsMainMenuItem, archiveDCsMainMenuItemSplitter, archiveSeparatorItem);
            if (showRequestFnsNewsForPeriodAction)
            {
                actions.RequestFnsPackagesForPeriodAction.SetControlComponents(deliverForSelectedPeriodMenuItem, deliverForSelectedPeriodMainMenuItem);
            }
            actions.EditFnsDCAction.SetControlComponents(editDCToolBarButton, editDCMainMenutem, editDCContextMenuItem);
            if (pfrMigrationAvailabilityChecker.IsAvailable())
            {
                actions.ShowPfrMigrationForm.SetControlComponents(pfrMigrationMenuItem);
            }
        }

        /// <summary>
        /// Stat view: same toolbar layout as Fns. It is the only type here that binds the
        /// send-despite-check-errors items, and like Fns it binds the edit controls.
        /// </summary>
        private void SetupStatReportDCActions()
        {
            SetCascadedDeliveryMenuVisible(true);
            addDocumentToolBarButton.Style = ToolBarButtonStyle.PushButton;
            checkDocumentToolBarButton.Style = ToolBarButtonStyle.DropDownButton;
            checkDocumentToolBarButton.DropDownMenu = checkButtonMenu;
            actions.AddStatReportDCsAction.SetControlComponents(addDocumentToolBarButton, addDocumentMainMenuItem, addDocumentDocumentMenuItem);
            actions.CheckAndDeliverStatReportAction.SetControlComponents(checkMainMenuItem, checkDocumentToolBarButton, checkButtonMenuItem, checkDocumentMenuItem, menuItemDelimeter);
            actions.CheckStatReportWithoutDeliveryCsAction.SetControlComponents(checkWithoutDeliveryButtonMenuItem, checkWithoutDeliveryDocumentMenuItem, checkWithoutDeliveryMainMenuItem, menuItemDelimeter);
            actions.SendAndDeliverStatReportAction.SetControlComponents(sendReceiveToolBarButton, sendReceiveButtonMenuItem, sendReceiveMainMenuItem);
            actions.SendStatReportWithoutDeliveryAction.SetControlComponents(sendButtonMenuItem, sendDocumentMenuItem, sendMainMenuItem);
            actions.SendStatReportWithCheckErrorsAction.SetControlComponents(sendWithCheckErrorsMenuItem, sendWithCheckErrorsDocumentMenuItem, sendWithCheckErrorsMainMenuItem);
            actions.RequestStatPackagesWithSelectPeriodAction.SetControlComponents(deliverWithSelectPeriodMenuItem, deliverWithSelectPeriodMainMenuItem);
            SetPrintedFormsActionControlComponents(actions.RequestStatPrintedFormsAction);
            actions.StatArchiveAction.SetControlComponents(archiveDCsDocumentsMenuItem, archiveDCsMainMenuItem, archiveDCsMainMenuItemSplitter, archiveSeparatorItem);
            actions.EditStatDCAction.SetControlComponents(editDCToolBarButton, editDCMainMenutem, editDCContextMenuItem);
            if (pfrMigrationAvailabilityChecker.IsAvailable())
            {
                actions.ShowPfrMigrationForm.SetControlComponents(pfrMigrationMenuItem);
            }
        }

        /// <summary>
        /// Pfr view swaps the button styles. Add becomes a drop-down over pfrContextMenu, which
        /// holds the prepare-report item, and check becomes a plain push button. The check action
        /// is therefore bound without checkButtonMenuItem. The with-attachments button and items
        /// are bound here and nowhere else.
        /// </summary>
        private void SetupPfrReportDCActions()
        {
            SetCascadedDeliveryMenuVisible(true);
            checkDocumentToolBarButton.Style = ToolBarButtonStyle.PushButton;
            addDocumentToolBarButton.Style = ToolBarButtonStyle.DropDownButton;
            addDocumentToolBarButton.DropDownMenu = pfrContextMenu;
            addPfrReportDCWithAttachmentsToolBarButton.Style = ToolBarButtonStyle.PushButton;

            actions.AddPfrReportDCsAction.SetControlComponents(addDocumentToolBarButton, addDocumentMainMenuItem, addDocumentDocumentMenuItem);
            actions.AddPfrReportDCWithAttachmentsAction.SetControlComponents(addPfrReportDCWithAttachmentsToolBarButton, addPfrReportDCWithAttachmentsMenuItem, addPfrReportDCWithAttachmentsMainMenuItem);
            actions.PreparePfrReportAction.SetControlComponents(preparePfrReportPfrContextMenuItem);
            actions.CheckPfrReportAction.SetControlComponents(checkMainMenuItem, checkDocumentToolBarButton, checkDocumentMenuItem, menuItemDelimeter);
            actions.SendAndDeliverPfrReportDCAction.SetControlComponents(sendReceiveToolBarButton, sendReceiveButtonMenuItem, sendReceiveMainMenuItem);
            actions.SendPfrReportDCWithoutDeliveryAction.SetControlComponents(sendButtonMenuItem, sendDocumentMenuItem, sendMainMenuItem);
            actions.RequestPfrPackagesWithSelectPeriodAction.SetControlComponents(deliverWithSelectPeriodMenuItem, deliverWithSelectPeriodMainMenuItem);
            SetPrintedFormsActionControlComponents(actions.RequestPfrPrintedFormsAction);
            actions.PfrArchiveAction.SetControlComponents(archiveDCsDocumentsMenuItem, archiveDCsMainMenuItem, archiveDCsMainMenuItemSplitter, archiveSeparatorItem);
            if (pfrMigrationAvailabilityChecker.IsAvailable())
            {
                actions.ShowPfrMigrationForm.SetControlComponents(pfrMigrationMenuItem);
            }
        }

        /// <summary>
        /// Letter view: both buttons are push buttons, and the check controls carry the reply
        /// action instead. No printed-forms, archive or edit action is bound for this type.
        /// </summary>
        private void SetupLetterDCActions()
        {
            SetCascadedDeliveryMenuVisible(true);
            addDocumentToolBarButton.Style = ToolBarButtonStyle.PushButton;
            checkDocumentToolBarButton.Style = ToolBarButtonStyle.PushButton;
            actions.AddLetterDCAction.SetControlComponents(addDocumentToolBarButton, addDocumentMainMenuItem, addDocumentDocumentMenuItem);
            actions.SendAndDeliverLetterDCAction.SetControlComponents(sendReceiveToolBarButton, sendReceiveButtonMenuItem, sendReceiveMainMenuItem);
            actions.SendLetterDCWithoutDeliveryAction.SetControlComponents(sendButtonMenuItem, sendDocumentMenuItem, sendMainMenuItem);
            actions.ReplyToLetterDCAction.SetControlComponents(checkMainMenuItem, checkDocumentToolBarButton, checkDocumentMenuItem, menuItemDelimeter);
            actions.RequestLetterPackagesWithSelectPeriodAction.SetControlComponents(deliverWithSelectPeriodMenuItem, deliverWithSelectPeriodMainMenuItem);
            if (pfrMigrationAvailabilityChecker.IsAvailable())
            {
                actions.ShowPfrMigrationForm.SetControlComponents(pfrMigrationMenuItem);
            }
        }

        /// <summary>
        /// Mik view: same layout as Fns, with the Ion request actions on the check and send
        /// controls; no printed-forms action is bound.
        /// </summary>
        private void SetupFnsIonDCActions()
        {
            SetCascadedDeliveryMenuVisible(true);
            checkDocumentToolBarButton.Style = ToolBarButtonStyle.DropDownButton;
            checkDocumentToolBarButton.DropDownMenu = checkButtonMenu;
            addDocumentToolBarButton.Style = ToolBarButtonStyle.PushButton;
            actions.AddFnsIonDCsAction.SetControlComponents(addDocumentToolBarButton, addDocumentMainMenuItem, addDocumentDocumentMenuItem);
            actions.SendAndDeliverFnsIonRequestAction.SetControlComponents(sendReceiveToolBarButton, sendReceiveButtonMenuItem, sendReceiveMainMenuItem);
            actions.SendFnsIonRequestWithoutDeliveryAction.SetControlComponents(sendButtonMenuItem, sendDocumentMenuItem, sendMainMenuItem);
            actions.CheckAndDeliverIonRequestAction.SetControlComponents(checkMainMenuItem, checkDocumentToolBarButton, checkButtonMenuItem, checkDocumentMenuItem, menuItemDelimeter);
            actions.CheckIonRequestWithoutDeliveryCsAction.SetControlComponents(checkWithoutDeliveryButtonMenuItem, checkWithoutDeliveryDocumentMenuItem, checkWithoutDeliveryMainMenuItem, menuItemDelimeter);
            actions.RequestFnsIonPackagesWithSelectPeriodAction.SetControlComponents(deliverWithSelectPeriodMenuItem, deliverWithSelectPeriodMainMenuItem);
            actions.FnsIonArchiveAction.SetControlComponents(archiveDCsDocumentsMenuItem, archiveDCsMainMenuItem, archiveDCsMainMenuItemSplitter, archiveSeparatorItem);
            if (pfrMigrationAvailabilityChecker.IsAvailable())
            {
                actions.ShowPfrMigrationForm.SetControlComponents(pfrMigrationMenuItem);
            }
        }

        /// <summary>
        /// Fss view: same layout as Fns, with its own check, send, period, printed-forms and
        /// archive actions.
        /// </summary>
        private void SetupFssDCActions()
        {
            SetCascadedDeliveryMenuVisible(true);
            checkDocumentToolBarButton.Style = ToolBarButtonStyle.DropDownButton;
            checkDocumentToolBarButton.DropDownMenu = checkButtonMenu;
            addDocumentToolBarButton.Style = ToolBarButtonStyle.PushButton;
            actions.AddFssDCsAction.SetControlComponents(addDocumentToolBarButton, addDocumentMainMenuItem, addDocumentDocumentMenuItem);
            actions.CheckAndDeliverFssReportAction.SetControlComponents(checkMainMenuItem, checkDocumentToolBarButton, checkButtonMenuItem, checkDocumentMenuItem, menuItemDelimeter);
            actions.CheckFssReportWithoutDeliveryCsAction.SetControlComponents(checkWithoutDeliveryButtonMenuItem, checkWithoutDeliveryDocumentMenuItem, checkWithoutDeliveryMainMenuItem, menuItemDelimeter);
            actions.SendAndDeliverFssRequestAction.SetControlComponents(sendReceiveToolBarButton, sendReceiveButtonMenuItem, sendReceiveMainMenuItem);
            actions.SendFssRequestWithoutDeliveryAction.SetControlComponents(sendButtonMenuItem, sendDocumentMenuItem, sendMainMenuItem);
            actions.RequestFssPackagesWithSelectPeriodAction.SetControlComponents(deliverWithSelectPeriodMenuItem, deliverWithSelectPeriodMainMenuItem);
            SetPrintedFormsActionControlComponents(actions.RequestFssPrintedFormsAction);
            actions.FssArchiveAction.SetControlComponents(archiveDCsDocumentsMenuItem, archiveDCsMainMenuItem, archiveDCsMainMenuItemSplitter, archiveSeparatorItem);
            if (pfrMigrationAvailabilityChecker.IsAvailable())
            {
                actions.ShowPfrMigrationForm.SetControlComponents(pfrMigrationMenuItem);
            }
        }

        /// <summary>
        /// Fns534Submission view: same layout as Fns, with its own action set.
        /// </summary>
        private void SetupFns534SubmissionDCActions()
        {
            SetCascadedDeliveryMenuVisible(true);
            addDocumentToolBarButton.Style = ToolBarButtonStyle.PushButton;
            checkDocumentToolBarButton.Style = ToolBarButtonStyle.DropDownButton;
            checkDocumentToolBarButton.DropDownMenu = checkButtonMenu;
            actions.AddFns534SubmissionDCsAction.SetControlComponents(addDocumentToolBarButton, addDocumentMainMenuItem, addDocumentDocumentMenuItem);
            actions.CheckAndDeliverFns534SubmissionAction.SetControlComponents(checkMainMenuItem, checkDocumentToolBarButton, checkButtonMenuItem, checkDocumentMenuItem, menuItemDelimeter);
            actions.CheckFns534SubmissionWithoutDeliveryCsAction.SetControlComponents(checkWithoutDeliveryButtonMenuItem, checkWithoutDeliveryDocumentMenuItem, checkWithoutDeliveryMainMenuItem, menuItemDelimeter);
            actions.SendAndDeliverFns534SubmissionAction.SetControlComponents(sendReceiveToolBarButton, sendReceiveButtonMenuItem, sendReceiveMainMenuItem);
            actions.SendFns534SubmissionWithoutDeliveryAction.SetControlComponents(sendButtonMenuItem, sendDocumentMenuItem, sendMainMenuItem);
            actions.RequestFns534SubmissionPackagesWithSelectPeriodAction.SetControlComponents(deliverWithSelectPeriodMenuItem, deliverWithSelectPeriodMainMenuItem);
            SetPrintedFormsActionControlComponents(actions.RequestFns534SubmissionPrintedFormsAction);
            actions.Fns534SubmissionArchiveAction.SetControlComponents(archiveDCsDocumentsMenuItem, archiveDCsMainMenuItem, archiveDCsMainMenuItemSplitter, archiveSeparatorItem);
            if (pfrMigrationAvailabilityChecker.IsAvailable())
            {
                actions.ShowPfrMigrationForm.SetControlComponents(pfrMigrationMenuItem);
            }
        }

        /// <summary>
        /// Sfr view: same layout as Fns, with its own action set.
        /// </summary>
        private void SetupSfrReportDCActions()
        {
            SetCascadedDeliveryMenuVisible(true);
            addDocumentToolBarButton.Style = ToolBarButtonStyle.PushButton;
            checkDocumentToolBarButton.Style = ToolBarButtonStyle.DropDownButton;
            checkDocumentToolBarButton.DropDownMenu = checkButtonMenu;
            actions.AddSfrReportDCsAction.SetControlComponents(addDocumentToolBarButton, addDocumentMainMenuItem, addDocumentDocumentMenuItem);
            actions.CheckAndDeliverSfrReportAction.SetControlComponents(checkMainMenuItem, checkDocumentToolBarButton, checkButtonMenuItem, checkDocumentMenuItem, menuItemDelimeter);
            actions.CheckSfrReportWithoutDeliveryCsAction.SetControlComponents(checkWithoutDeliveryButtonMenuItem, checkWithoutDeliveryDocumentMenuItem, checkWithoutDeliveryMainMenuItem, menuItemDelimeter);
            actions.SendAndDeliverSfrReportAction.SetControlComponents(sendReceiveToolBarButton, sendReceiveButtonMenuItem, sendReceiveMainMenuItem);
            actions.SendSfrReportDCWithoutDeliveryAction.SetControlComponents(sendButtonMenuItem, sendDocumentMenuItem, sendMainMenuItem);
            actions.RequestSfrReportPackagesWithSelectPeriodAction.SetControlComponents(deliverWithSelectPeriodMenuItem, deliverWithSelectPeriodMainMenuItem);
            SetPrintedFormsActionControlComponents(actions.RequestSfrReportPrintedFormsAction);
            actions.SfrArchiveAction.SetControlComponents(archiveDCsDocumentsMenuItem, archiveDCsMainMenuItem, archiveDCsMainMenuItemSplitter, archiveSeparatorItem);
            if (pfrMigrationAvailabilityChecker.IsAvailable())
            {
                actions.ShowPfrMigrationForm.SetControlComponents(pfrMigrationMenuItem);
            }
        }

        /// <summary>
        /// Restores the saved window and panel layout. A saved Minimized state is skipped and
        /// leaves WindowState unchanged, so the window does not start minimized. A startup DC type
        /// set before load takes priority over the saved left panel name.
        /// </summary>
        private void LoadSetting()
        {
            MainFormSettings settings = viewSettingsProvider.Settings.FormSettings;
            Size = settings.Size;
            Location = settings.Location;
            FormWindowState windowState = settings.WindowState;
            if (windowState != FormWindowState.Minimized)
                WindowState = windowState;
            splitContainer1.SplitterDistance = settings.SplitterDistance;
            dcListPanel.SetViewSettings(new DCListPanelSettings(settings.DcViewPanelHeight, settings.DocumentTreeViewWidth));

            if (startupLeftPanelDcType.HasValue)
            {
                leftPanelControl.SelectPanel(startupLeftPanelDcType.Value);
            }
            else
            {
                leftPanelControl.SelectedPanelName = settings.LeftPanelSelectedName;
            }
        }

        /// <summary>
        /// Writes the current layout into the given object; a hidden form writes nothing. Size and
        /// Location come from the fields tracked in Normal state, so after the user maximizes, the
        /// saved size is the last normal size, not the maximized one.
        /// </summary>
        private void InitMainFormSettings(MainFormSettings mainFormSettings)
        {
            if (!Visible)
            {
                return;
            }
            mainFormSettings.WindowState = WindowState;
            mainFormSettings.Size = size;
            mainFormSettings.Location = location;
            mainFormSettings.SplitterDistance = splitContainer1.SplitterDistance;
            DCListPanelSettings dcListPanelSettings = dcListPanel.GetViewSettings();
            mainFormSettings.DcViewPanelHeight = dcListPanelSettings.DcViewPanelHeight;
            mainFormSettings.DocumentTreeViewWidth = dcListPanelSettings.DocumentTreeViewWidth;
            mainFormSettings.LeftPanelSelectedName = leftPanelControl.SelectedPanelName;
        }

        /// <summary>
        /// Updates the settings object held by the provider in place, then persists it.
        /// </summary>
        private void SaveMainFormSettings()
        {
            MainFormSettings mainFormSettings = viewSettingsProvider.Settings.FormSettings;
            InitMainFormSettings(mainFormSettings);
            viewSettingsProvider.Save();
        }

        /// <summary>
        /// Queues new commands, skipping any equal to one still waiting, then drains the queue
        /// unless a drain is already running further up the stack. If a running command leads to
        /// ProcessCommands adding two more, they are only queued here, and the outer loop runs them
        /// after the current one.
        /// </summary>
        private void DoAddStartCommands(IEnumerable<StartCommand> commands)
        {
            foreach (StartCommand command in commands)
            {
                if (!startCommands.Contains(command))
                {
                    startCommands.Enqueue(command);
                }
            }
            if (!processingStartCommands)
            {
                ProcessStartCommands();
            }
        }

        /// <summary>
        /// Runs commands in FIFO order until the queue is empty, including those queued meanwhile.
        /// The finally block clears the flag even when a command throws, and commands still in the
        /// queue wait for the next drain.
        /// </summary>
        private void ProcessStartCommands()
        {
            processingStartCommands = true;
            try
            {
                while (startCommands.Count > 0)
                {
                    ((StartCommand)startCommands.Dequeue()).Execute(reportSenderCore);
                }
            }
            finally
            {
                processingStartCommands = false;
            }
        }

        /// <summary>
        /// Shows the crypto provider update notice as a modal dialog when the local version calls
        /// for it, and disposes the form afterwards.
        /// </summary>
        private void ShowFeatureNotifications()
        {
            if (IsNeedToShowCryptoProUpdateNotificationForm())
            {
                using (var form = new CryptoProUpdateNotificationForm(browser))
                {
                    form.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// True only for a local version strictly above 0.0 and strictly below 4.0: 3.9 gives true,
        /// while 0.0, 4.0 and 5.0 give false.
        /// </summary>
        private bool IsNeedToShowCryptoProUpdateNotificationForm()
        {
            var minRequiredCryptServiceVersion = new Version(0, 0);
            var notSupportedCryptServiceVersion = new Version(4, 0);
            var localCryptServiceVersion = userEnvironment.CryptoProviderVersion;
            return minRequiredCryptServiceVersion < localCryptServiceVersion &&
                   localCryptServiceVersion < notSupportedCryptServiceVersion;
        }

        /// <summary>
        /// Load order: activate the window, restore the layout and selected panel, run queued start
        /// commands, and raise the window to the front. It then shows the modal startup notices one
        /// after another: DB size, crypto provider, account problems and the migration form.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Calls the parameterless overload, which only activates the window.
            Initialize();
            LoadSetting();
            // Runs commands queued before the form loaded; an empty queue does nothing.
            ProcessStartCommands();
            ActivateForm();
            ShowSizeEmbargo();
            ShowFeatureNotifications();
            ShowAccountsProblemsWarning();
            ShowPfrMigrationForm();
        }

        /// <summary>
        /// The migration dialog opens only when the settings ask for it on start and migration is
        /// available.
        /// </summary>
        private void ShowPfrMigrationForm()
        {
            if (reportsSenderSettingsProvider.Settings.PfrMigrationSettings.ShowOnStart &&
                pfrMigrationAvailabilityChecker.IsAvailable())
            {
                migrationFormFactory.Create().ShowDialog(this);
            }
        }

        /// <summary>
        /// Nothing is shown while the database size is NotExceeded. Dismissed notices are
        /// remembered by the state's text: the list is created on first use, and if the user
        /// chooses to hide the dialog, the state's ToString() is added and the settings are saved.
        /// The same state is not shown again, but a different one still is.
        /// </summary>
        private void ShowSizeEmbargo()
        {
            DBState currentState = dbStateDetector.GetCurrentState();
            if (currentState.Size == DBSizeState.NotExceeded)
                return;
            if (reportsSenderSettingsProvider.Settings.HidenDbSizeNotifications == null)
                reportsSenderSettingsProvider.Settings.HidenDbSizeNotifications = new List<string>();
            List<string> notifications = reportsSenderSettingsProvider.Settings.HidenDbSizeNotifications;
            if (notifications.Contains(currentState.ToString()))
                return;

            var form = new DBSizeNotificationForm(currentState, browser);
            form.ShowDialog(this);
            if (form.HideNotificationForm)
            {
                notifications.Add(currentState.ToString());
                reportsSenderSettingsProvider.Save();
            }
        }

        /// <summary>
        /// Gives the checker all accounts and the active accounts; the checker decides whether to
        /// warn.
        /// </summary>
        private void ShowAccountsProblemsWarning()
        {
            var accountsProblemsChecker = new AccountsProblemsChecker(reportSenderCore.GetAllAccounts(), reportSenderCore.GetActiveAccounts(), this, configuratorRunner);
            accountsProblemsChecker.ShowWarningIfNeeded();
        }

        /// <summary>
        /// Closing order: save the window layout and the list UI settings, run auto-archive for a
        /// standard exit, then let the core decide whether the exit proceeds. An update is
        /// suggested only when the close is not cancelled, and temporary directories are cleaned up
        /// last.
        /// </summary>
        private void MainForm_Closing(object sender, CancelEventArgs e)
        {
            SaveMainFormSettings();
            dcListPanel.DCListView.SaveUISettings();

            var autoArchiveHelper = new AutoArchiveHelper(
                reportsSenderSettingsProvider,
                reportSenderCore,
                leftPanelPagesSwitcher,
                presentationFactory,
                dcTypesPermissions);
            autoArchiveHelper.DoArchive(AutoArchiveDialog.Mode.StandartExit);
            // DoExit returning false cancels the close and keeps the form open.
            e.Cancel = !reportSenderCore.DoExit();
            if (!e.Cancel)
            {
                autoUpdateController.SuggestUpdateOnProgramShutdown();
            }

            var factory = new KELiteTemporaryDirectoryFactory();
            factory.Cleanup();
        }

        private void closeMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Modal About dialog built from the active accounts and the local information settings; it
        /// is disposed when closed.
        /// </summary>
        private void aboutMainMenuItem_Click(object sender, EventArgs e)
        {
            using (var aboutForm = new AboutForm(reportSenderCore.GetActiveAccounts(),
                                                 new LocalInformationProvider().Settings,
                                                 modernFontApplier,
                                                 openSupportPageActionFactory,
                                                 browser))
            {
                aboutForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Handles view selection in the left panel. Under a wait cursor it points the DC list at
        /// the selected presentation and provider and re-enables the organization filter, which
        /// search views disable. It then rebinds the shared controls through the Setup method for
        /// the DC type. A type with no case here runs no Setup method.
        /// </summary>
        private void statusFilterDataProvider_OnViewSelected(IDCPresentation dcPresentation, [NotNull] IDCDataProvider dcDataProvider)
        {
            using (new WaitCursor())
            {
                dcListPanel.UpdateDCPresentation(dcPresentation, dcDataProvider);
                organizationFilterView.Enabled = true;
                switch (dcPresentation.DCType)
                {
                    case DCType.Fns:
                        SetupMnsReportDCActions();
                        break;
                    case DCType.Pfr:
                        SetupPfrReportDCActions();
                        break;
                    case DCType.Letter:
                        SetupLetterDCActions();
                        break;
                    case DCType.Mik:
                        SetupFnsIonDCActions();
                        break;
                    case DCType.Fss:
                        SetupFssDCActions();
                        break;
                    case DCType.Stat:
                        SetupStatReportDCActions();
                        break;
                    case DCType.Fns534Submission:
                        SetupFns534SubmissionDCActions();
                        break;
                    case DCType.Sfr:
                        SetupSfrReportDCActions();
                        break;
                }
                dcListPanel.Visible = true;
            }
        }

        /// <summary>
        /// A search view becomes the DC list's parent provider. The organization filter is disabled
        /// because search providers sit above it in the chain and it would not affect their
        /// results.
        /// </summary>
        private void searchDataProvider_ViewActivated(IDCDataProvider dataProvider)
        {
            dcListPanel.DCListView.DataProvider.SetParentDataProvider(dataProvider);
            organizationFilterView.Enabled = false;
            dcListPanel.Visible = true;
        }

        private void ButtonSearch_Click(object sender, EventArgs e)
        {
            leftPanelControl.SelectSearchPanel();
        }

        /// <summary>
        /// Size is tracked only in Normal state, so a maximized or minimized window leaves the last
        /// normal size in place for saving.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
            {
                size = Size;
            }
        }

        /// <summary>
        /// Location is tracked only in Normal state, matching the size tracking above.
        /// </summary>
        private void MainForm_LocationChanged(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
            {
                location = Location;
            }
        }

        /// <summary>
        /// Setting TopMost on and then off raises the window to the front without leaving it always
        /// on top; since the designer sets TopMost to true, this also clears it.
        /// </summary>
        private void ActivateForm()
        {
            TopMost = true;
            TopMost = false;
        }

        /// <summary>
        /// The printed-forms action drives six controls: the main-menu item and its delimiter, the
        /// context-menu item and its delimiter, and the toolbar button and its separator.
        /// </summary>
        private void SetPrintedFormsActionControlComponents(MainFormAction printedFormsAction)
        {
            printedFormsAction.SetControlComponents(requestPrintedFormsMenuItem,
                                                    requestPrintedFormsMenuItemDelimiter,
                                                    requestPrintedFormsDocumentMenuItem,
                                                    requestPrintedFormsDocumentMenuItemDelimiter,
                                                    requestPrintedFormsToolBarButton,
                                                    separatorRequestPrintedFormsToolBarButton);
        }

        /// <summary>
        /// Runs on each view selection; when the detector asks for it, the single EDOK connection
        /// form instance, tied to the account organizations action, tries to show itself over this
        /// window.
        /// </summary>
        private void ShowEDOKConnectionForm(IDCPresentation dcPresentation, IDCDataProvider dcDataProvider)
        {
            if (edokConnectionFormDisplayDetector.NeedToShow(dcPresentation))
            {
                edokConnectionFormSingleton.GetOrCreateFor(actions.ShowAccountOrganizationsFormAction).TryToShow(this);
            }
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components registered in the designer container, such as the main menu
            // and the image list, before the base form disposes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(MainForm));
            mainMenu = new MainMenu(components);
            menuItem1 = new MenuItem();
            addDocumentMainMenuItem = new MenuItem();
            addPfrReportDCWithAttachmentsMainMenuItem = new MenuItem();
            editDCMainMenutem = new MenuItem();
            menuItem13 = new MenuItem();
            printDocumentsMainMenuItem = new MenuItem();
            menuItem12 = new MenuItem();
            exportDCsMainMenuItem = new MenuItem();
            menuItem25 = new MenuItem();
            updateMainMenuItem = new MenuItem();
            menuItem4 = new MenuItem();
            removeDocumentMainMenuItem = new MenuItem();
            menuItem3 = new MenuItem();
            checkMainMenuItem = new MenuItem();
            checkWithoutDeliveryMainMenuItem = new MenuItem();
            menuItemDelimeter = new MenuItem();
            archiveDCsMainMenuItem = new MenuItem();
            archiveDCsMainMenuItemSplitter = new MenuItem();
            closeMainMenuItem = new MenuItem();
            menuItem5 = new MenuItem();
            selectAllMainMenuItem = new MenuItem();
            copyToClipboardMenuItem = new MenuItem();
            menuItem22 = new MenuItem();
            markAsReadMainMenuItem = new MenuItem();
            markAsUnReadMainMenuItem = new MenuItem();
            markAllAsReadMainMenuItem = new MenuItem();
            markAllAsUnreadMainMenuItem = new MenuItem();
            menuItem9 = new MenuItem();
            sendReceiveMainMenuItem = new MenuItem();
            sendMainMenuItem = new MenuItem();
            sendWithCheckErrorsMainMenuItem = new MenuItem();
            deliverMainMenuItem = new MenuItem();
            deliverWithSelectPeriodMainMenuItem = new MenuItem();
            deliverForSelectedPeriodMainMenuItem = new MenuItem();
            menuItem17 = new MenuItem();
            showDialogMainMenuItem = new MenuItem();
            menuItem16 = new MenuItem();
            requestPrintedFormsMenuItem = new MenuItem();
            requestPrintedFormsMenuItemDelimiter = new MenuItem();
            showBadTransactionInfoDialogMainMenuItem = new MenuItem();
            menuItem14 = new MenuItem();
            runAutoArchiveMainMenuItem = new MenuItem();
            menuItem20 = new MenuItem();
            editColumnsMainMenuItem = new MenuItem();
            mainMenuItemAutoArchiveSettings = new MenuItem();
            menuItemShowAccountOrganizationsForm = new MenuItem();
            menuItemShowConnectionSettingsForm = new MenuItem();
            menuItemShowDbSettingsForm = new MenuItem();
            menuItemShowSelectOperatorForm = new MenuItem();
            menuItem6 = new MenuItem();
            userGuideMainMenuItem = new MenuItem();
            menuItem10 = new MenuItem();
            aboutMainMenuItem = new MenuItem();
            imageList24 = new ImageList(components);
            documentContextMenu = new ContextMenu();
            addDocumentDocumentMenuItem = new MenuItem();
            addPfrReportDCWithAttachmentsMenuItem = new MenuItem();
            editDCContextMenuItem = new MenuItem();
            removeDocumentMenuItem = new MenuItem();
            menuItem8 = new MenuItem();
            checkDocumentMenuItem = new MenuItem();
            checkWithoutDeliveryDocumentMenuItem = new MenuItem();
            sendDocumentMenuItem = new MenuItem();
            sendWithCheckErrorsDocumentMenuItem = new MenuItem();
            exportDocumentsMenuItem = new MenuItem();
            menuItem11 = new MenuItem();
            requestPrintedFormsDocumentMenuItem = new MenuItem();
            requestPrintedFormsDocumentMenuItemDelimiter = new MenuItem();
            markAsReadDocumentsMenuItem = new MenuItem();
            markAsUnReadDocumentsMenuItem = new MenuItem();
            archiveSeparatorItem = new MenuItem();
            archiveDCsDocumentsMenuItem = new MenuItem();
            menuItem2 = new MenuItem();
            selectAllDocumentContextMenuItem = new MenuItem();
            documentToolBar = new ToolBar();
            addDocumentToolBarButton = new ToolBarButton();
            addPfrReportDCWithAttachmentsToolBarButton = new ToolBarButton();
            editDCToolBarButton = new ToolBarButton();
            removeDocumentToolBarButton = new ToolBarButton();
            separator1ToolBarButton = new ToolBarButton();
            checkDocumentToolBarButton = new ToolBarButton();
            checkButtonMenu = new ContextMenu();
            checkButtonMenuItem = new MenuItem();
            menuItem15 = new MenuItem();
            checkWithoutDeliveryButtonMenuItem = new MenuItem();
            sendReceiveToolBarButton = new ToolBarButton();
            sendReceiveMenu = new ContextMenu();
            sendReceiveButtonMenuItem = new MenuItem();
            sendButtonMenuItem = new MenuItem();
            sendWithCheckErrorsMenuItem = new MenuItem();
            deliverButtonMenuItem = new MenuItem();
            deliverWithSelectPeriodMenuItem = new MenuItem();
            deliverForSelectedPeriodMenuItem = new MenuItem();
            menuItem7 = new MenuItem();
            showDialogMenuItem = new MenuItem();
            separatorRequestPrintedFormsToolBarButton = new ToolBarButton();
            requestPrintedFormsToolBarButton = new ToolBarButton();
            separatorOrganizationsToolBarButton = new ToolBarButton();
            showAccountOrganizationsToolBarButton = new ToolBarButton();
            documentRightToolBar = new ToolBar();
            complainToolBarButton = new ToolBarButton();
            sendButtonMenu = new ContextMenu();
            filterPanel = new TableLayoutPanel();
            organizationFilterView = new OrganizationFilterView();
            leftPanelControl = new LeftPanelControl();
            splitContainer1 = new SplitContainer();
            dcListPanel = new DCListPanel();
            pfrContextMenu = new ContextMenu();
            preparePfrReportPfrContextMenuItem = new MenuItem();
            buttonToolbarTableLayoutPanel = new TableLayoutPanel();
            pfrMigrationMenuItem = new MenuItem();
            filterPanel.SuspendLayout();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            buttonToolbarTableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // mainMenu
            // 
            mainMenu.MenuItems.AddRange(new[] { menuItem1, menuItem5, menuItem9, menuItem20, menuItem6 });
            // 
            // menuItem1
            // 
            menuItem1.Index = 0;
            menuItem1.MenuItems.AddRange(new[] { addDocumentMainMenuItem, addPfrReportDCWithAttachmentsMainMenuItem, editDCMainMenutem, menuItem13, printDocumentsMainMenuItem, menuItem12, exportDCsMainMenuItem, menuItem25, updateMainMenuItem, menuItem4, removeDocumentMainMenuItem, menuItem3, checkMainMenuItem, checkWithoutDeliveryMainMenuItem, menuItemDelimeter, archiveDCsMainMenuItem, archiveDCsMainMenuItemSplitter, closeMainMenuItem });
            menuItem1.Text = "Файл";
            // 
            // addDocumentMainMenuItem
            // 
            addDocumentMainMenuItem.Index = 0;
            addDocumentMainMenuItem.Text = "Добавить";
            // 
            // addPfrReportDCWithAttachmentsMainMenuItem
            // 
            addPfrReportDCWithAttachmentsMainMenuItem.Index = 1;
            addPfrReportDCWithAttachmentsMainMenuItem.Text = "Добавить с приложениями";
            // 
            // editDCMainMenutem
            //
            editDCMainMenutem.Index = 2;
            editDCMainMenutem.Text = "Редактировать";
            // 
            // menuItem13
            // 
            menuItem13.Index = 3;
            menuItem13.Text = "-";
            // 
            // printDocumentsMainMenuItem
            // 
            printDocumentsMainMenuItem.Index = 4;
            printDocumentsMainMenuItem.Text = "Напечатать документы";
            // 
            // menuItem12
            // 
            menuItem12.Index = 5;
            menuItem12.Text = "-";
            // 
            // exportDCsMainMenuItem
            // 
            exportDCsMainMenuItem.Index = 6;
            exportDCsMainMenuItem.Text = "Экспортировать";
            // 
            // menuItem25
            // 
            menuItem25.Index = 7;
            menuItem25.Text = "-";
            // 
            // updateMainMenuItem
            // 
            updateMainMenuItem.Index = 8;
            updateMainMenuItem.Text = "Обновить список";
            // 
            // menuItem4
            // 
            menuItem4.Index = 9;
            menuItem4.Text = "-";
            // 
            // removeDocumentMainMenuItem
            // 
            removeDocumentMainMenuItem.Enabled = false;
            removeDocumentMainMenuItem.Index = 10;
            removeDocumentMainMenuItem.Text = "Удалить";
            // 
            // menuItem3
            // 
            menuItem3.Index = 11;
            menuItem3.Text = "-";
            // 
            // checkMainMenuItem
            // 
            checkMainMenuItem.Index = 12;
            checkMainMenuItem.Text = "Проверить (с получением новых документов)";
            // 
            // checkWithoutDeliveryMainMenuItem
            // 
            checkWithoutDeliveryMainMenuItem.Index = 13;
            checkWithoutDeliveryMainMenuItem.Text = "Проверить (без получения новых документов)";
            // 
            // menuItemDelimeter
            // 
            menuItemDelimeter.Index = 14;
            menuItemDelimeter.Text = "-";
            // 
            // archiveDCsMainMenuItem
            // 
            archiveDCsMainMenuItem.Index = 15;
            archiveDCsMainMenuItem.Text = "Работа с архивом";
            // 
            // archiveDCsMainMenuItemSplitter
            // 
            archiveDCsMainMenuItemSplitter.Index = 16;
            archiveDCsMainMenuItemSplitter.Text = "-";
            // 
            // closeMainMenuItem
            // 
            closeMainMenuItem.Index = 17;
            closeMainMenuItem.Text = "Закрыть";
            closeMainMenuItem.Click += closeMenuItem_Click;
            // 
            // menuItem5
            // 
            menuItem5.Index = 1;
            menuItem5.MenuItems.AddRange(new[] { selectAllMainMenuItem, copyToClipboardMenuItem, menuItem22, markAsReadMainMenuItem, markAsUnReadMainMenuItem, markAllAsReadMainMenuItem, markAllAsUnreadMainMenuItem });
            menuItem5.Text = "Правка";
            // 
            // selectAllMainMenuItem
            // 
            selectAllMainMenuItem.Index = 0;
            selectAllMainMenuItem.Text = "Выделить все";
            // 
            // copyToClipboardMenuItem
            // 
            copyToClipboardMenuItem.Index = 1;
            copyToClipboardMenuItem.Text = "Копировать информацию";
            // 
            // menuItem22
            // 
            menuItem22.Index = 2;
            menuItem22.Text = "-";
            // 
            // markAsReadMainMenuItem
            // 
            markAsReadMainMenuItem.Index = 3;
            markAsReadMainMenuItem.Text = "Пометить как прочитанный";
            // 
            // markAsUnReadMainMenuItem
            // 
            markAsUnReadMainMenuItem.Index = 4;
            markAsUnReadMainMenuItem.Text = "Пометить как непрочитанный";
            // 
            // markAllAsReadMainMenuItem
            // 
            markAllAsReadMainMenuItem.Index = 5;
            markAllAsReadMainMenuItem.Text = "Пометить все как прочитанные";
            // 
            // markAllAsUnreadMainMenuItem
            // 
            markAllAsUnreadMainMenuItem.Index = 6;
            markAllAsUnreadMainMenuItem.Text = "Пометить все как непрочитанные";
            // 
            // menuItem9
            // 
            menuItem9.Index = 2;
            menuItem9.MenuItems.AddRange(new[] { sendReceiveMainMenuItem, sendMainMenuItem, sendWithCheckErrorsMainMenuItem, deliverMainMenuItem, deliverWithSelectPeriodMainMenuItem, deliverForSelectedPeriodMainMenuItem, menuItem17, showDialogMainMenuItem, menuItem16, requestPrintedFormsMenuItem, requestPrintedFormsMenuItemDelimiter, showBadTransactionInfoDialogMainMenuItem, menuItem14, runAutoArchiveMainMenuItem, pfrMigrationMenuItem });
            menuItem9.Text = "Действия";
            // 
            // sendReceiveMainMenuItem
            // 
            sendReceiveMainMenuItem.Index = 0;
            sendReceiveMainMenuItem.Text = "Отправить и получить";
            // 
            // sendMainMenuItem
            // 
            sendMainMenuItem.Index = 1;
            sendMainMenuItem.Text = "Отправить";
            // 
            // sendWithCheckErrorsMainMenuItem
            // 
            sendWithCheckErrorsMainMenuItem.Index = 2;
            sendWithCheckErrorsMainMenuItem.Text = "Отправить, несмотря на ошибки";
            // 
            // deliverMainMenuItem
            // 
            deliverMainMenuItem.Index = 3;
            deliverMainMenuItem.Text = "Получить";
            // 
            // deliverWithSelectPeriodMainMenuItem
            // 
            deliverWithSelectPeriodMainMenuItem.Index = 4;
            deliverWithSelectPeriodMainMenuItem.Text = "Получить документы за определенный период";
            // 
            // deliverForSelectedPeriodMainMenuItem
            // 
            deliverForSelectedPeriodMainMenuItem.Index = 5;
            deliverForSelectedPeriodMainMenuItem.Text = "Выбрать даты загрузки документов";
            // 
            // menuItem17
            // 
            menuItem17.Index = 6;
            menuItem17.Text = "-";
            // 
            // showDialogMainMenuItem
            // 
            showDialogMainMenuItem.Index = 7;
            showDialogMainMenuItem.Text = "Показать список задач";
            // 
            // menuItem16
            // 
            menuItem16.Index = 8;
            menuItem16.Text = "-";
            // 
            // requestPrintedFormsMenuItem
            // 
            requestPrintedFormsMenuItem.Index = 9;
            requestPrintedFormsMenuItem.Text = "Подготовить печатную форму";
            // 
            // requestPrintedFormsMenuItemDelimiter
            // 
            requestPrintedFormsMenuItemDelimiter.Index = 10;
            requestPrintedFormsMenuItemDelimiter.Text = "-";
            // 
            // showBadTransactionInfoDialogMainMenuItem
            // 
            showBadTransactionInfoDialogMainMenuItem.Index = 11;
            showBadTransactionInfoDialogMainMenuItem.Text = "Незагруженные документы";
            // 
            // menuItem14
            // 
            menuItem14.Index = 12;
            menuItem14.Text = "-";
            // 
            // runAutoArchiveMainMenuItem
            // 
            runAutoArchiveMainMenuItem.Index = 13;
            runAutoArchiveMainMenuItem.Text = "Запустить автоархивацию";
            // 
            // menuItem20
            // 
            menuItem20.Index = 3;
            menuItem20.MenuItems.AddRange(new[] { editColumnsMainMenuItem, mainMenuItemAutoArchiveSettings, menuItemShowAccountOrganizationsForm, menuItemShowConnectionSettingsForm, menuItemShowDbSettingsForm, menuItemShowSelectOperatorForm });
            menuItem20.Text = "Настройки";
            // 
            // editColumnsMainMenuItem
            // 
            editColumnsMainMenuItem.Index = 0;
            editColumnsMainMenuItem.Text = "Столбцы";
            // 
            // mainMenuItemAutoArchiveSettings
            // 
            mainMenuItemAutoArchiveSettings.Index = 1;
            mainMenuItemAutoArchiveSettings.Text = "Автоархивация";
            // 
            // menuItemShowAccountOrganizationsForm
            // 
            menuItemShowAccountOrganizationsForm.Index = 2;
            menuItemShowAccountOrganizationsForm.Text = "Параметры сетевого подключения";
            // 
            // menuItemShowConnectionSettingsForm
            // 
            menuItemShowConnectionSettingsForm.Index = 3;
            menuItemShowConnectionSettingsForm.Text = "Параметры сетевого подключения";
            // 
            // menuItemShowDbSettingsForm
            // 
            menuItemShowDbSettingsForm.Index = 4;
            menuItemShowDbSettingsForm.Text = "&Параметры соединения с базой данных";
            // 
            // menuItemShowSelectOperatorForm
            // 
            menuItemShowSelectOperatorForm.Index = 5;
            menuItemShowSelectOperatorForm.Text = "&Операторы";
            // 
            // menuItem6
            // 
            menuItem6.Index = 4;
            menuItem6.MenuItems.AddRange(new[] { userGuideMainMenuItem, menuItem10, aboutMainMenuItem });
            menuItem6.Text = "Помощь";
            // 
            // userGuideMainMenuItem
            // 
            userGuideMainMenuItem.Index = 0;
            userGuideMainMenuItem.Text = "Руководство пользователя";
            // 
            // menuItem10
            // 
            menuItem10.Index = 1;
            menuItem10.Text = "-";
            // 
            // aboutMainMenuItem
            // 
            aboutMainMenuItem.Index = 2;
            aboutMainMenuItem.Text = "О программе";
            aboutMainMenuItem.Click += aboutMainMenuItem_Click;
            // 
            // imageList24
            // 
            imageList24.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList24.ImageStream")));
            imageList24.TransparentColor = Color.Transparent;
            imageList24.Images.SetKeyName(0, "add.ico");
            imageList24.Images.SetKeyName(1, "delete.ico");
            imageList24.Images.SetKeyName(2, "checkIt.ico");
            imageList24.Images.SetKeyName(3, "sendIt.ico");
            imageList24.Images.SetKeyName(4, "deliver.ico");
            imageList24.Images.SetKeyName(5, "archive.ico");
            imageList24.Images.SetKeyName(6, "archive_in.ico");
            imageList24.Images.SetKeyName(7, "archive_out.ico");
            imageList24.Images.SetKeyName(8, "reply.ico");
            imageList24.Images.SetKeyName(9, "shutout.ico");
            // 
            // documentContextMenu
            // 
            documentContextMenu.MenuItems.AddRange(new[] { addDocumentDocumentMenuItem, addPfrReportDCWithAttachmentsMenuItem, editDCContextMenuItem, removeDocumentMenuItem, menuItem8, checkDocumentMenuItem, checkWithoutDeliveryDocumentMenuItem, sendDocumentMenuItem, sendWithCheckErrorsDocumentMenuItem, exportDocumentsMenuItem, menuItem11, requestPrintedFormsDocumentMenuItem, requestPrintedFormsDocumentMenuItemDelimiter, markAsReadDocumentsMenuItem, markAsUnReadDocumentsMenuItem, archiveSeparatorItem, archiveDCsDocumentsMenuItem, menuItem2, selectAllDocumentContextMenuItem });
            // 
            // addDocumentDocumentMenuItem
            // 
            addDocumentDocumentMenuItem.Index = 0;
            addDocumentDocumentMenuItem.Text = "Добавить";
            // 
            // addPfrReportDCWithAttachmentsMenuItem
            // 
            addPfrReportDCWithAttachmentsMenuItem.Index = 1;
            addPfrReportDCWithAttachmentsMenuItem.Text = "Добавить с приложениями";
            // 
            // editDCContextMenuItem
            //
            editDCContextMenuItem.Index = 2;
            editDCContextMenuItem.Text = "Редактировать";
            // 
            // removeDocumentMenuItem
            // 
            removeDocumentMenuItem.Index = 3;
            removeDocumentMenuItem.Text = "Удалить";
            // 
            // menuItem8
            // 
            menuItem8.Index = 4;
            menuItem8.Text = "-";
            // 
            // checkDocumentMenuItem
            // 
            checkDocumentMenuItem.Index = 5;
            checkDocumentMenuItem.Text = "Проверить (с получением новых документов)";
            // 
            // checkWithoutDeliveryDocumentMenuItem
            // 
            checkWithoutDeliveryDocumentMenuItem.Index = 6;
            checkWithoutDeliveryDocumentMenuItem.Text = "Проверить (без получения новых документов)";
            // 
            // sendDocumentMenuItem
            // 
            sendDocumentMenuItem.Index = 7;
            sendDocumentMenuItem.Text = "Отправить";
            // 
            // sendWithCheckErrorsDocumentMenuItem
            // 
            sendWithCheckErrorsDocumentMenuItem.Index = 8;
            sendWithCheckErrorsDocumentMenuItem.Text = "Отправить, несмотря на ошибки";
            // 
            // exportDocumentsMenuItem
            // 
            exportDocumentsMenuItem.Index = 9;
            exportDocumentsMenuItem.Text = "Выгрузить ответы";
            exportDocumentsMenuItem.Visible = false;
            // 
            // menuItem11
            // 
            menuItem11.Index = 10;
            menuItem11.Text = "-";
            // 
            // requestPrintedFormsDocumentMenuItem
            // 
            requestPrintedFormsDocumentMenuItem.Index = 11;
            requestPrintedFormsDocumentMenuItem.Text = "Подготовить печатную форму";
            // 
            // requestPrintedFormsDocumentMenuItemDelimiter
            // 
            requestPrintedFormsDocumentMenuItemDelimiter.Index = 12;
            requestPrintedFormsDocumentMenuItemDelimiter.Text = "-";
            // 
            // markAsReadDocumentsMenuItem
            // 
            markAsReadDocumentsMenuItem.Index = 13;
            markAsReadDocumentsMenuItem.Text = "Пометить как прочитанное";
            // 
            // markAsUnReadDocumentsMenuItem
            // 
            markAsUnReadDocumentsMenuItem.Index = 14;
            markAsUnReadDocumentsMenuItem.Text = "Пометить как непрочитанное";
            // 
            // archiveSeparatorItem
            // 
            archiveSeparatorItem.Index = 15;
            archiveSeparatorItem.Text = "-";
            // 
            // archiveDCsDocumentsMenuItem
            // 
            archiveDCsDocumentsMenuItem.Index = 16;
            archiveDCsDocumentsMenuItem.Text = "Работа с архивом";
            // 
            // menuItem2
            // 
            menuItem2.Index = 17;
            menuItem2.Text = "-";
            // 
            // selectAllDocumentContextMenuItem
            // 
            selectAllDocumentContextMenuItem.Index = 18;
            selectAllDocumentContextMenuItem.Text = "Выделить все";
            // 
            // documentToolBar
            // 
            documentToolBar.Appearance = ToolBarAppearance.Flat;
            documentToolBar.AutoSize = false;
            documentToolBar.DropDownArrows = true;
            documentToolBar.Buttons.AddRange(new[] { addDocumentToolBarButton, addPfrReportDCWithAttachmentsToolBarButton, editDCToolBarButton, removeDocumentToolBarButton, separator1ToolBarButton, checkDocumentToolBarButton, sendReceiveToolBarButton, separatorRequestPrintedFormsToolBarButton, requestPrintedFormsToolBarButton, separatorOrganizationsToolBarButton, showAccountOrganizationsToolBarButton });
            documentToolBar.Divider = false;
            documentToolBar.Dock = DockStyle.Fill;
            documentToolBar.ImageList = imageList24;
            documentToolBar.Location = new Point(0, 0);
            documentToolBar.Margin = new Padding(0);
            documentToolBar.Name = "documentToolBar";
            documentToolBar.ShowToolTips = true;
            documentToolBar.Size = new Size(895, 30);
            documentToolBar.TabIndex = 0;
            documentToolBar.TextAlign = ToolBarTextAlign.Right;
            documentToolBar.Wrappable = false;
            // 
            // addDocumentToolBarButton
            // 
            addDocumentToolBarButton.ImageIndex = 0;
            addDocumentToolBarButton.Name = "addDocumentToolBarButton";
            addDocumentToolBarButton.Text = "Добавить";
            // 
            // addPfrReportDCWithAttachmentsToolBarButton
            // 
            addPfrReportDCWithAttachmentsToolBarButton.Name = "addPfrReportDCWithAttachmentsToolBarButton";
            addPfrReportDCWithAttachmentsToolBarButton.Text = "Добавить с приложениями";
            addPfrReportDCWithAttachmentsToolBarButton.Visible = false;
            // 
            // editDCToolBarButton
            //
            editDCToolBarButton.Name = "editDCToolBarButton";
            editDCToolBarButton.Text = "Редактировать";
            editDCToolBarButton.Visible = false;
            // 
            // removeDocumentToolBarButton
            // 
            removeDocumentToolBarButton.Enabled = false;
            removeDocumentToolBarButton.ImageIndex = 1;
            removeDocumentToolBarButton.Name = "removeDocumentToolBarButton";
            removeDocumentToolBarButton.Text = "Удалить";
            // 
            // separator1ToolBarButton
            // 
            separator1ToolBarButton.Name = "separator1ToolBarButton";
            separator1ToolBarButton.Style = ToolBarButtonStyle.Separator;
            // 
            // checkDocumentToolBarButton
            // 
            checkDocumentToolBarButton.DropDownMenu = checkButtonMenu;
            checkDocumentToolBarButton.ImageIndex = 2;
            checkDocumentToolBarButton.Name = "checkDocumentToolBarButton";
            checkDocumentToolBarButton.Style = ToolBarButtonStyle.DropDownButton;
            checkDocumentToolBarButton.Text = "Проверить";
            // 
            // checkButtonMenu
            // 
            checkButtonMenu.MenuItems.AddRange(new[] { checkButtonMenuItem, menuItem15, checkWithoutDeliveryButtonMenuItem });
            // 
            // checkButtonMenuItem
            // 
            checkButtonMenuItem.DefaultItem = true;
            checkButtonMenuItem.Index = 0;
            checkButtonMenuItem.Text = "Проверить";
            // 
            // menuItem15
            // 
            menuItem15.Index = 1;
            menuItem15.Text = "-";
            // 
            // checkWithoutDeliveryButtonMenuItem
            // 
            checkWithoutDeliveryButtonMenuItem.Index = 2;
            checkWithoutDeliveryButtonMenuItem.Text = "Проверить без доставки";
            // 
            // sendReceiveToolBarButton
            // 
            sendReceiveToolBarButton.DropDownMenu = sendReceiveMenu;
            sendReceiveToolBarButton.ImageIndex = 4;
            sendReceiveToolBarButton.Name = "sendReceiveToolBarButton";
            sendReceiveToolBarButton.Style = ToolBarButtonStyle.DropDownButton;
            sendReceiveToolBarButton.Text = "Отправить и получить";
            // 
            // sendReceiveMenu
            // 
            sendReceiveMenu.MenuItems.AddRange(new[] { sendReceiveButtonMenuItem, sendButtonMenuItem, sendWithCheckErrorsMenuItem, deliverButtonMenuItem, deliverWithSelectPeriodMenuItem, deliverForSelectedPeriodMenuItem, menuItem7, showDialogMenuItem });
            // 
            // sendReceiveButtonMenuItem
            // 
            sendReceiveButtonMenuItem.DefaultItem = true;
            sendReceiveButtonMenuItem.Index = 0;
            sendReceiveButtonMenuItem.Text = "Отправить и получить";
            // 
            // sendButtonMenuItem
            // 
            sendButtonMenuItem.Index = 1;
            sendButtonMenuItem.Text = "Отправить";
            // 
            // sendWithCheckErrorsMenuItem
            // 
            sendWithCheckErrorsMenuItem.Index = 2;
            sendWithCheckErrorsMenuItem.Text = "Отправить, несмотря на ошибки";
            // 
            // deliverButtonMenuItem
            // 
            deliverButtonMenuItem.Index = 3;
            deliverButtonMenuItem.Text = "Получить";
            // 
            // deliverWithSelectPeriodMenuItem
            // 
            deliverWithSelectPeriodMenuItem.Index = 4;
            deliverWithSelectPeriodMenuItem.Text = "Получить документы за определенный период";
            // 
            // deliverForSelectedPeriodMenuItem
            // 
            deliverForSelectedPeriodMenuItem.Index = 5;
            deliverForSelectedPeriodMenuItem.Text = "Выбрать даты загрузки документов";
            // 
            // menuItem7
            // 
            menuItem7.Index = 6;
            menuItem7.Text = "-";
            // 
            // showDialogMenuItem
            // 
            showDialogMenuItem.Index = 7;
            showDialogMenuItem.Text = "Показать список задач";
            // 
            // separatorRequestPrintedFormsToolBarButton
            // 
            separatorRequestPrintedFormsToolBarButton.Name = "separatorRequestPrintedFormsToolBarButton";
            separatorRequestPrintedFormsToolBarButton.Style = ToolBarButtonStyle.Separator;
            // 
            // requestPrintedFormsToolBarButton
            // 
            requestPrintedFormsToolBarButton.ImageIndex = 12;
            requestPrintedFormsToolBarButton.Name = "requestPrintedFormsToolBarButton";
            requestPrintedFormsToolBarButton.Text = "Подготовить печатную форму";
            // separatorOrganizationsToolBarButton
            // 
            separatorOrganizationsToolBarButton.Name = "separatorOrganizationsToolBarButton";
            separatorOrganizationsToolBarButton.Style = ToolBarButtonStyle.Separator;
            // 
            // showAccountOrganizationsToolBarButton
            // 
            showAccountOrganizationsToolBarButton.ImageIndex = 10;
            showAccountOrganizationsToolBarButton.Name = "showAccountOrganizationsToolBarButton";
            showAccountOrganizationsToolBarButton.Text = "Пользователи и организации";
            // 
            // documentRightToolBar
            // 
            documentRightToolBar.Appearance = ToolBarAppearance.Flat;
            documentRightToolBar.AutoSize = false;
            documentRightToolBar.DropDownArrows = true;
            documentRightToolBar.Buttons.AddRange(new[] { complainToolBarButton });
            documentRightToolBar.Divider = false;
            documentRightToolBar.Dock = DockStyle.Fill;
            documentRightToolBar.ImageList = imageList24;
            documentRightToolBar.Location = new Point(895, 0);
            documentRightToolBar.Margin = new Padding(0);
            documentRightToolBar.Name = "documentRightToolBar";
            documentRightToolBar.ShowToolTips = true;
            documentRightToolBar.Size = new Size(110, 30);
            documentRightToolBar.TabIndex = 0;
            documentRightToolBar.TextAlign = ToolBarTextAlign.Right;
            documentRightToolBar.Wrappable = false;
            // 
            // complainToolBarButton
            // 
            complainToolBarButton.ImageIndex = 11;
            complainToolBarButton.Name = "complainToolBarButton";
            complainToolBarButton.Text = "Техподдержка";
            // 
            // filterPanel
            // 
            filterPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            filterPanel.Controls.Add(organizationFilterView, 0, 0);
            filterPanel.Controls.Add(leftPanelControl, 0, 1);
            filterPanel.Dock = DockStyle.Fill;
            filterPanel.Location = new Point(0, 0);
            filterPanel.Margin = new Padding(0);
            filterPanel.Name = "filterPanel";
            filterPanel.RowStyles.Add(new RowStyle());
            filterPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            filterPanel.Size = new Size(336, 699);
            filterPanel.TabIndex = 16;
            // 
            // organizationFilterView
            // 
            organizationFilterView.BackColor = SystemColors.Control;
            organizationFilterView.Dock = DockStyle.Fill;
            organizationFilterView.Location = new Point(0, 0);
            organizationFilterView.Margin = new Padding(0, 0, 0, 5);
            organizationFilterView.MinimumSize = new Size(140, 41);
            organizationFilterView.Name = "organizationFilterView";
            organizationFilterView.Size = new Size(336, 41);
            organizationFilterView.TabIndex = 0;
            // 
            // leftPanelControl
            // 
            leftPanelControl.BackColor = SystemColors.Control;
            leftPanelControl.Dock = DockStyle.Fill;
            leftPanelControl.Location = new Point(0, 46);
            leftPanelControl.Margin = new Padding(0);
            leftPanelControl.Name = "leftPanelControl";
            leftPanelControl.Size = new Size(336, 653);
            leftPanelControl.TabIndex = 1;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 30);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(filterPanel);
            splitContainer1.Panel1MinSize = 270;
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(dcListPanel);
            splitContainer1.Size = new Size(1008, 699);
            splitContainer1.SplitterDistance = 336;
            splitContainer1.TabIndex = 19;

            // 
            // dcListPanel
            // 
            dcListPanel.Dock = DockStyle.Fill;
            dcListPanel.Location = new Point(0, 0);
            dcListPanel.Margin = new Padding(0);
            dcListPanel.Name = "dcListPanel";
            dcListPanel.Size = new Size(668, 699);
            dcListPanel.TabIndex = 0;
            // 
            // pfrContextMenu
            // 
            pfrContextMenu.MenuItems.AddRange(new[] { preparePfrReportPfrContextMenuItem });
            // 
            // preparePfrReportPfrContextMenuItem
            // 
            preparePfrReportPfrContextMenuItem.Index = 0;
            preparePfrReportPfrContextMenuItem.Text = "Подготовить отчет";
            // 
            // buttonToolbarTableLayoutPanel
            // 
            buttonToolbarTableLayoutPanel.ColumnCount = 2;
            buttonToolbarTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            buttonToolbarTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            buttonToolbarTableLayoutPanel.Controls.Add(documentToolBar, 0, 0);
            buttonToolbarTableLayoutPanel.Controls.Add(documentRightToolBar, 1, 0);
            buttonToolbarTableLayoutPanel.Dock = DockStyle.Top;
            buttonToolbarTableLayoutPanel.Location = new Point(0, 0);
            buttonToolbarTableLayoutPanel.Margin = new Padding(0);
            buttonToolbarTableLayoutPanel.Name = "buttonToolbarTableLayoutPanel";
            buttonToolbarTableLayoutPanel.Padding = new Padding(0, 0, 3, 0);
            buttonToolbarTableLayoutPanel.RowCount = 1;
            // Mono's toolbar takes the height of its buttons whatever height it is given: the row takes the toolbars'
            // height (a fixed one and the toolbars would set each other's height without end), the right one keeps one row.
            buttonToolbarTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            buttonToolbarTableLayoutPanel.AutoSize = true;
            buttonToolbarTableLayoutPanel.Size = new Size(1008, 30);
            buttonToolbarTableLayoutPanel.TabIndex = 20;
            // 
            // pfrMigrationMenuItem
            // 
            pfrMigrationMenuItem.Index = 14;
            pfrMigrationMenuItem.Text = "Перенос документов на сервер";
            //
            // MainForm
            // 
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(1008, 729);
            Controls.Add(splitContainer1);
            Controls.Add(buttonToolbarTableLayoutPanel);
            Menu = mainMenu;
            MinimumSize = new Size(1024, 768);
            Name = "MainForm";
            StartPosition = FormStartPosition.Manual;
            Text = "Сервис Отчетности";
            TopMost = true;
            Closing += MainForm_Closing;
            Load += MainForm_Load;
            LocationChanged += MainForm_LocationChanged;
            Resize += MainForm_Resize;
            filterPanel.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            buttonToolbarTableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
