/*
 * Builds and keeps every command the main window offers for document circulations (DCs), and keeps
 * their enabled state in step with the DC list. The constructor creates each action, with its own
 * services and often a DCType, and passes it through RegisterAction. That adds it to actionsList
 * and returns it, so it can be stored in a public property in the same expression. Subscribe then
 * hooks the list's data-provider events. Whenever DCs are added, changed, removed, rebuilt or
 * refocused, every registered action gets UpdateState with the left panel's selected DCType and
 * the current descriptors. GetRequestPackagesActions is separate: it builds a fresh, unregistered
 * set of request actions on each call.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoExport;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.BadDCs;
using TelnoVik.LIT.ReportsSender.Common.Action;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui.KELiteWebEditor;
using TelnoVik.LIT.ReportsSender.Gui.Letters;
using TelnoVik.LIT.ReportsSender.Jobs;
using TelnoVik.LIT.ReportsSender.Metrics.DCs.PFR;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Print;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Support;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    /// <summary>
    /// Owns the action objects for the main form: it creates them once, exposes them through
    /// properties, and pushes DC-list changes to each registered one.
    /// </summary>
    internal class MainFormActions
    {
        /// <summary>
        /// Takes every service the individual actions need. Most parameters are only handed on to
        /// action constructors and are not kept; only the main form, core, left panel, configurator
        /// runner and the list's data provider are stored in fields.
        /// </summary>
        public MainFormActions([NotNull] MainForm mainForm, [NotNull] ReportSenderCore reportSenderCore, [NotNull] LeftPanelControl leftPanelControl, [NotNull] BadDCInfosController badDCInfosController, [NotNull] DCListView dcListView, [NotNull] LeftPanelPagesSwitcher leftPanelPagesSwitcher, [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider, [NotNull] ISynchronizationContext synchronizationContext, [NotNull] IDCPresentationFactory presentationFactory, [NotNull] IDocumentExporter documentExporter, [NotNull] ISessionContainerFactory sessionContainerFactory, [NotNull] JobBackgroundWorkerForm jobForm, [NotNull] IConfiguratorRunner configuratorRunner,
            [NotNull] IFnsReportTypeDetector fnsReportTypeDetector, [NotNull] IPfrBunchDescriptorFactory pfrBunchDescriptorFactory, [NotNull] IPfrBunchesValidator pfrBunchesValidator, [NotNull] IEmbargoDetector embargoDetector, [NotNull] IRecipientFinder recipientFinder, [NotNull] ILetterContactUtility letterContactUtility, [NotNull] IAddressBookControllerFactory addressBookControllerFactory, [NotNull] IDocumentsPrinter documentsPrinter, [NotNull] IPathsProcessor pathsProcessor, [NotNull] IFilesAnalyzer filesAnalyzer,
            [NotNull] IDCsAddingFilesGrouper dcsAddingFilesGrouper, [NotNull] ILeftPanelDCTypeDetector leftPanelDCTypeDetector, [NotNull] IAddedFilesRemover addedFilesRemover, [NotNull] IKELiteWebEditorExportFormFactory keLiteWebEditorExportFormFactory, [NotNull] IKELiteWebEditingPossibilityDetector keLiteWebEditingPossibilityDetector, [NotNull] IPFRMetricsSender pfrMetricsSender, [NotNull] IPfrLinksGenerator pfrLinksGenerator, [NotNull] IRequestDocflowsMetricsSender requestDocflowsMetricsSender, [NotNull] IDCTypesPermissions dcTypesPermissions, [NotNull] IOpenSupportPageActionFactory openSupportPageActionFactory,
            [NotNull] IPfrMigrationFormFactory migrationFormFactory, [NotNull] IPfrMigrationMetricsSender pfrMigrationMetricsSender, [NotNull] IBrowser browser)
        {
            this.mainForm = mainForm;
            this.reportSenderCore = reportSenderCore;
            this.leftPanelControl = leftPanelControl;
            this.configuratorRunner = configuratorRunner;
            // Must be assigned before any Register* call, because those methods read the
            // dataProvider field when they construct the actions. Otherwise list-bound actions
            // would receive null.
            dataProvider = dcListView.DataProvider;
            // The grouped Register* helpers run after the fields above are set, since they use
            // mainForm, reportSenderCore, leftPanelControl and configuratorRunner from fields
            // rather than parameters. Their order sets the order of actionsList and so the order
            // in which UpdateState reaches the actions.
            RegisterAddDCs(leftPanelPagesSwitcher, pfrBunchDescriptorFactory, pfrBunchesValidator, embargoDetector, recipientFinder, letterContactUtility, addressBookControllerFactory, pathsProcessor, filesAnalyzer, dcsAddingFilesGrouper, leftPanelDCTypeDetector, addedFilesRemover);
            RegisterCheckWithoutDelivery(leftPanelPagesSwitcher, reportsSenderSettingsProvider, fnsReportTypeDetector, embargoDetector, requestDocflowsMetricsSender);
            RegisterCheckAndDeliver(leftPanelPagesSwitcher, reportsSenderSettingsProvider, fnsReportTypeDetector, embargoDetector, requestDocflowsMetricsSender);
            RegisterSendWithoutDelivery(leftPanelPagesSwitcher, embargoDetector);
            RegisterSendAndDeliver(leftPanelPagesSwitcher, embargoDetector, requestDocflowsMetricsSender);
            RegisterRequestWithSelectPeriod(embargoDetector, requestDocflowsMetricsSender);
            RegisterArchive(leftPanelPagesSwitcher, presentationFactory, embargoDetector);
            RegisterRequestPrintedForms(embargoDetector);
            RegisterEdit(embargoDetector, keLiteWebEditorExportFormFactory, keLiteWebEditingPossibilityDetector);
            // Actions that do not vary by DC type are registered one by one here, each taking only
            // the services it uses.
            AutoArchiveAction = RegisterAction(new AutoArchiveAction(reportsSenderSettingsProvider, reportSenderCore, leftPanelPagesSwitcher, presentationFactory, embargoDetector, dcTypesPermissions));
            AutoArchiveSettingsAction = RegisterAction(new AutoArchiveSettingsAction(reportsSenderSettingsProvider, embargoDetector, dcTypesPermissions));
            CopyToClipboardAction = RegisterAction(new CopyToClipboardAction(dcListView, embargoDetector));
            EditColumnsAction = RegisterAction(new EditColumnsAction(dcListView, embargoDetector));
            ExportDCsAction = RegisterAction(new ExportDC.ExportDCsAction(mainForm, reportSenderCore, dataProvider, embargoDetector));
            ExportDocumentsAction = RegisterAction(new ExportAutoProcessingDCAction(reportSenderCore, dataProvider, documentExporter, synchronizationContext, reportSenderCore.LicenceInfo, embargoDetector));
            // The same action class is registered twice with true and false. The flag is the only
            // thing separating "mark all as read" from "mark all as unread", and the next pair
            // does the same for the focused DCs.
            MarkAllAsReadAction = RegisterAction(new ChangeReadStateForAllAction(reportSenderCore, leftPanelControl, true, embargoDetector));
            MarkAllAsUnreadAction = RegisterAction(new ChangeReadStateForAllAction(reportSenderCore, leftPanelControl, false, embargoDetector));
            MarkAsReadAction = RegisterAction(new ReadStateAction(reportSenderCore, dataProvider, true, embargoDetector));
            MarkAsUnReadAction = RegisterAction(new ReadStateAction(reportSenderCore, dataProvider, false, embargoDetector));
            // The support-page action comes from a factory rather than a constructor, and receives
            // the mainForm field, which already holds the mainForm parameter.
            OpenSupportPageAction = RegisterAction(openSupportPageActionFactory.Create(this.mainForm));
            PreparePfrReportAction = RegisterAction(new PreparePfrReportAction(reportSenderCore, pfrLinksGenerator, embargoDetector, pfrMetricsSender, browser));
            PrintDocumentsAction = RegisterAction(new PrintDocumentsAction(mainForm, reportSenderCore, dataProvider, embargoDetector, documentsPrinter));
            RemoveSelectedDCsAction = RegisterAction(new RemoveSelectedDCsAction(reportSenderCore, dataProvider, embargoDetector));
            // The type is qualified with its namespace because inside this class the bare name
            // AddLetterDCAction binds to the property of that name, not to the class with the
            // static ReplyAction factory.
            ReplyToLetterDCAction = RegisterAction(Actions.AddLetterDCAction.ReplyAction(embargoDetector));
            SelectAllDCsAction = RegisterAction(new SelectAllDCsAction(dcListView, embargoDetector));
            ShowAccountOrganizationsFormAction = RegisterAction(new ShowAccountOrganizationsFormAction(mainForm, configuratorRunner, embargoDetector));
            ShowBadDCInfosDialogAction = RegisterAction(new ShowBadDCInfosDialogAction(mainForm, badDCInfosController, embargoDetector));
            ShowConnectionSettingsDialogAction = RegisterAction(new ShowConnectionSettingsDialogAction(mainForm, embargoDetector));
            ShowDbSettingsFormAction = RegisterAction(new ShowDbSettingsFormAction(mainForm, embargoDetector));
            // Two instances of one action class are bound to the same job form and differ only in
            // which JobFormTab they open.
            ShowJobBackgroundWorkerFormAction = RegisterAction(new ShowJobBackgroundWorkerFormAction(jobForm, JobFormTab.Indifferent, embargoDetector));
            ShowJobBackgroundWorkerFormAtErrorTabAction = RegisterAction(new ShowJobBackgroundWorkerFormAction(jobForm, JobFormTab.Error, embargoDetector));
            ShowSelectOperatorFormAction = RegisterAction(new ShowSelectOperatorFormAction(mainForm, reportSenderCore, presentationFactory, sessionContainerFactory, embargoDetector));
            ShowUserGuideAction = RegisterAction(new ShowUserGuideAction(embargoDetector, browser));
            UpdateDCsAction = RegisterAction(new UpdateDCsAction(reportSenderCore, presentationFactory, sessionContainerFactory, embargoDetector));
            ShowPfrMigrationForm = RegisterAction(new ShowPfrMigrationForm(mainForm, embargoDetector, migrationFormFactory, pfrMigrationMetricsSender));
            // Subscribing comes last, so by the time any data-provider event can reach
            // DataProviderFocusedChanged, actionsList already holds every action registered above.
            Subscribe();
        }

        /// <summary>
        /// Builds the request-packages menu on demand. Its first entry requests for the DC type
        /// selected in the left panel and is bound to F8. It is followed by one entry per account
        /// returned by GetActiveAccounts; for example, two active accounts give a list of three
        /// actions. None of these are passed to RegisterAction, so data-provider events never call
        /// UpdateState on them.
        /// </summary>
        public IList<MainFormAction> GetRequestPackagesActions(IRequestDocflowsMetricsSender metricsSender, IEmbargoDetector embargoDetector)
        {
            var result = new List<MainFormAction>();
            // The selected type is read once, so every action in the returned list is fixed to the
            // panel type at the time of the call. If the user then switches panels, the list must
            // be requested again.
            DCType dcType = leftPanelControl.SelectedPanelDCType;
            var action = new RequestPackagesAction(reportSenderCore, mainForm, dcType, configuratorRunner, metricsSender, embargoDetector);
            action.SetHotKey(new HotKey(Keys.F8));
            result.Add(action);
            // With no active accounts the result holds only the general F8 action.
            foreach (IAccount account in reportSenderCore.GetActiveAccounts())
                result.Add(new RequestPackagesForAccountAction(mainForm, reportSenderCore, account, dcType, metricsSender, embargoDetector));
            return result;
        }

        /// <summary>
        /// Add-DC commands, one per DC type, filled in by RegisterAddDCs; Pfr has a second variant
        /// with attachments.
        /// </summary>
        public MainFormAction AddFns534SubmissionDCsAction { get; private set; }
        public MainFormAction AddFnsIonDCsAction { get; private set; }
        public MainFormAction AddFnsReportDCsAction { get; private set; }
        public MainFormAction AddFssDCsAction { get; private set; }
        public MainFormAction AddPfrReportDCWithAttachmentsAction { get; private set; }
        public MainFormAction AddPfrReportDCsAction { get; private set; }
        public MainFormAction AddSfrReportDCsAction { get; private set; }
        public MainFormAction AddStatReportDCsAction { get; private set; }

        /// <summary>
        /// Send-without-delivery commands filled in by RegisterSendWithoutDelivery; Stat also has a
        /// variant that sends with check errors.
        /// </summary>
        public MainFormAction SendFns534SubmissionWithoutDeliveryAction { get; private set; }
        public MainFormAction SendFnsIonRequestWithoutDeliveryAction { get; private set; }
        public MainFormAction SendFnsReportWithoutDeliveryAction { get; private set; }
        public MainFormAction SendFssRequestWithoutDeliveryAction { get; private set; }
        public MainFormAction SendLetterDCWithoutDeliveryAction { get; private set; }
        public MainFormAction SendPfrReportDCWithoutDeliveryAction { get; private set; }
        public MainFormAction SendSfrReportDCWithoutDeliveryAction { get; private set; }
        public MainFormAction SendStatReportWithoutDeliveryAction { get; private set; }
        public MainFormAction SendStatReportWithCheckErrorsAction { get; private set; }

        /// <summary>
        /// Send-and-deliver commands filled in by RegisterSendAndDeliver. This first property also
        /// has a public setter. A value assigned from outside is not added to actionsList, so it
        /// would not receive UpdateState calls, while the instance registered in the constructor
        /// still would.
        /// </summary>
        public MainFormAction SendAndDeliverFns534SubmissionAction { get; set; }
        public MainFormAction SendAndDeliverFnsIonRequestAction { get; private set; }
        public MainFormAction SendAndDeliverFnsReportAction { get; private set; }
        public MainFormAction SendAndDeliverFssRequestAction { get; private set; }
        public MainFormAction SendAndDeliverLetterDCAction { get; private set; }
        public MainFormAction SendAndDeliverPfrReportDCAction { get; private set; }
        public MainFormAction SendAndDeliverSfrReportAction { get; private set; }
        public MainFormAction SendAndDeliverStatReportAction { get; private set; }

        /// <summary>
        /// Request-with-period-selection commands, one per DC type including Letter, filled in by
        /// RegisterRequestWithSelectPeriod.
        /// </summary>
        public MainFormAction RequestFns534SubmissionPackagesWithSelectPeriodAction { get; private set; }
        public MainFormAction RequestFnsIonPackagesWithSelectPeriodAction { get; private set; }
        public MainFormAction RequestFnsPackagesWithSelectPeriodAction { get; private set; }
        public MainFormAction RequestFssPackagesWithSelectPeriodAction { get; private set; }
        public MainFormAction RequestLetterPackagesWithSelectPeriodAction { get; private set; }
        public MainFormAction RequestPfrPackagesWithSelectPeriodAction { get; private set; }
        public MainFormAction RequestSfrReportPackagesWithSelectPeriodAction { get; private set; }
        public MainFormAction RequestStatPackagesWithSelectPeriodAction { get; private set; }

        /// <summary>
        /// PFR checking goes through this dedicated action; the two check groups below have no Pfr
        /// entry.
        /// </summary>
        public MainFormAction CheckPfrReportAction { get; private set; }

        /// <summary>
        /// Archive commands filled in by RegisterArchive; there is none for Letter.
        /// </summary>
        public MainFormAction FnsArchiveAction { get; private set; }
        public MainFormAction FnsIonArchiveAction { get; private set; }
        public MainFormAction Fns534SubmissionArchiveAction { get; private set; }
        public MainFormAction FssArchiveAction { get; private set; }
        public MainFormAction PfrArchiveAction { get; private set; }
        public MainFormAction StatArchiveAction { get; private set; }
        public MainFormAction SfrArchiveAction { get; private set; }

        /// <summary>
        /// Commands that act on the DC list as a whole or on the focused DCs, regardless of type,
        /// set directly in the constructor.
        /// </summary>
        public MainFormAction EditColumnsAction { get; private set; }
        public MainFormAction UpdateDCsAction { get; private set; }
        public MainFormAction RemoveSelectedDCsAction { get; private set; }
        public MainFormAction MarkAsReadAction { get; private set; }
        public MainFormAction MarkAsUnReadAction { get; private set; }
        public MainFormAction MarkAllAsReadAction { get; private set; }
        public MainFormAction MarkAllAsUnreadAction { get; private set; }
        public MainFormAction AutoArchiveAction { get; private set; }
        public MainFormAction AutoArchiveSettingsAction { get; private set; }

        /// <summary>
        /// Check-without-delivery commands for six types, built with CheckDCWithoutDeliveryAction.
        /// </summary>
        public MainFormAction CheckFns534SubmissionWithoutDeliveryCsAction { get; private set; }
        public MainFormAction CheckFnsReportWithoutDeliveryCsAction { get; private set; }
        public MainFormAction CheckFssReportWithoutDeliveryCsAction { get; private set; }
        public MainFormAction CheckIonRequestWithoutDeliveryCsAction { get; private set; }
        public MainFormAction CheckSfrReportWithoutDeliveryCsAction { get; private set; }
        public MainFormAction CheckStatReportWithoutDeliveryCsAction { get; private set; }

        /// <summary>
        /// Check-and-deliver commands for the same six types, built with CheckDCAction.
        /// </summary>
        public MainFormAction CheckAndDeliverFns534SubmissionAction { get; private set; }
        public MainFormAction CheckAndDeliverFnsReportAction { get; private set; }
        public MainFormAction CheckAndDeliverFssReportAction { get; private set; }
        public MainFormAction CheckAndDeliverIonRequestAction { get; private set; }
        public MainFormAction CheckAndDeliverSfrReportAction { get; private set; }
        public MainFormAction CheckAndDeliverStatReportAction { get; private set; }

        /// <summary>
        /// Unlike the per-type request actions, this one reads the selected panel type lazily
        /// through a delegate (see RegisterRequestWithSelectPeriod).
        /// </summary>
        public MainFormAction RequestFnsPackagesForPeriodAction { get; private set; }
        public MainFormAction ShowJobBackgroundWorkerFormAction { get; private set; }
        public MainFormAction ShowJobBackgroundWorkerFormAtErrorTabAction { get; private set; }
        public MainFormAction SelectAllDCsAction { get; private set; }
        public MainFormAction ShowBadDCInfosDialogAction { get; private set; }
        public MainFormAction ShowUserGuideAction { get; private set; }
        public MainFormAction CopyToClipboardAction { get; private set; }
        public MainFormAction ExportDCsAction { get; private set; }

        /// <summary>
        /// Letter commands: new letter and reply, both built by static factories on
        /// AddLetterDCAction.
        /// </summary>
        public MainFormAction AddLetterDCAction { get; private set; }
        public MainFormAction ReplyToLetterDCAction { get; private set; }

        public MainFormAction ExportDocumentsAction { get; private set; }

        /// <summary>
        /// Dialog and settings-form commands, each bound to the main form as owner.
        /// </summary>
        public MainFormAction ShowAccountOrganizationsFormAction { get; private set; }
        public MainFormAction ShowConnectionSettingsDialogAction { get; private set; }
        public MainFormAction ShowDbSettingsFormAction { get; private set; }
        public MainFormAction ShowSelectOperatorFormAction { get; private set; }

        /// <summary>
        /// Printing, PFR preparation and printed-form requests; the printed-form group covers six
        /// types and has no FnsION or Letter entry.
        /// </summary>
        public MainFormAction PrintDocumentsAction { get; private set; }
        public MainFormAction PreparePfrReportAction { get; private set; }
        public MainFormAction RequestFns534SubmissionPrintedFormsAction { get; private set; }
        public MainFormAction RequestFnsPrintedFormsAction { get; private set; }
        public MainFormAction RequestFssPrintedFormsAction { get; private set; }
        public MainFormAction RequestPfrPrintedFormsAction { get; private set; }
        public MainFormAction RequestSfrReportPrintedFormsAction { get; private set; }
        public MainFormAction RequestStatPrintedFormsAction { get; private set; }

        /// <summary>
        /// Editing through the web editor is wired only for Fns and Stat DCs.
        /// </summary>
        public MainFormAction EditFnsDCAction { get; private set; }
        public MainFormAction EditStatDCAction { get; private set; }

        public MainFormAction OpenSupportPageAction { get; private set; }

        public MainFormAction ShowPfrMigrationForm { get; private set; }

        /// <summary>
        /// Registers the add-DC commands. The seven AddDCsAction instances differ only in DCType
        /// and all share one DCsAddingFilesProcessor. The letter and PFR-with-attachments commands
        /// use their own classes.
        /// </summary>
        private void RegisterAddDCs(LeftPanelPagesSwitcher leftPanelPagesSwitcher, IPfrBunchDescriptorFactory pfrBunchDescriptorFactory, IPfrBunchesValidator pfrBunchesValidator, IEmbargoDetector embargoDetector, IRecipientFinder recipientFinder, ILetterContactUtility letterContactUtility, IAddressBookControllerFactory addressBookControllerFactory, IPathsProcessor pathsProcessor, IFilesAnalyzer filesAnalyzer, IDCsAddingFilesGrouper dcsAddingFilesGrouper, ILeftPanelDCTypeDetector leftPanelDCTypeDetector, IAddedFilesRemover addedFilesRemover)
        {
            // A single processor is built once and passed to each typed add action, so all of them
            // run the same path and file analysis, grouping and panel switching. A change here
            // affects every type that uses AddDCsAction.
            var dcsAddingFilesProcessor = new DCsAddingFilesProcessor(embargoDetector, pathsProcessor, filesAnalyzer, dcsAddingFilesGrouper, reportSenderCore, leftPanelDCTypeDetector, leftPanelPagesSwitcher, mainForm);
            AddFns534SubmissionDCsAction = RegisterAction(new AddDCsAction(embargoDetector, DCType.Fns534Submission, mainForm, dcsAddingFilesProcessor));
            AddFnsIonDCsAction = RegisterAction(new AddDCsAction(embargoDetector, DCType.FnsION, mainForm, dcsAddingFilesProcessor));
            AddFnsReportDCsAction = RegisterAction(new AddDCsAction(embargoDetector, DCType.Fns, mainForm, dcsAddingFilesProcessor));
            AddFssDCsAction = RegisterAction(new AddDCsAction(embargoDetector, DCType.Fss, mainForm, dcsAddingFilesProcessor));
            // Letters do not go through the shared files processor; the action comes from the
            // static NewAction factory with only the embargo detector.
            AddLetterDCAction = RegisterAction(Actions.AddLetterDCAction.NewAction(embargoDetector));
            // This PFR variant bypasses the shared processor and takes the bunch descriptor
            // factory, bunch validator and added-files remover directly.
            AddPfrReportDCWithAttachmentsAction = RegisterAction(new AddPfrReportDCWithAttachmentsAction(mainForm, reportSenderCore, leftPanelPagesSwitcher, pfrBunchDescriptorFactory, pfrBunchesValidator, embargoDetector, addedFilesRemover));
            AddPfrReportDCsAction = RegisterAction(new AddDCsAction(embargoDetector, DCType.Pfr, mainForm, dcsAddingFilesProcessor));
            AddSfrReportDCsAction = RegisterAction(new AddDCsAction(embargoDetector, DCType.Sfr, mainForm, dcsAddingFilesProcessor));
            AddStatReportDCsAction = RegisterAction(new AddDCsAction(embargoDetector, DCType.Stat, mainForm, dcsAddingFilesProcessor));
        }

        /// <summary>
        /// Registers one CheckDCWithoutDeliveryAction per type: Fns534Submission, Fns, Fss, FnsION,
        /// Sfr and Stat. PFR is handled by the separate CheckPfrReportAction at the end, which does
        /// not take the FNS report type detector or the metrics sender.
        /// </summary>
        private void RegisterCheckWithoutDelivery(LeftPanelPagesSwitcher leftPanelPagesSwitcher, IReportsSenderSettingsProvider reportsSenderSettingsProvider, IFnsReportTypeDetector fnsReportTypeDetector, IEmbargoDetector embargoDetector, IRequestDocflowsMetricsSender requestDocflowsMetricsSender)
        {
            CheckFns534SubmissionWithoutDeliveryCsAction = RegisterAction(new CheckDCWithoutDeliveryAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Fns534Submission, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckFnsReportWithoutDeliveryCsAction = RegisterAction(new CheckDCWithoutDeliveryAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Fns, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckFssReportWithoutDeliveryCsAction = RegisterAction(new CheckDCWithoutDeliveryAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Fss, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckIonRequestWithoutDeliveryCsAction = RegisterAction(new CheckDCWithoutDeliveryAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.FnsION, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckSfrReportWithoutDeliveryCsAction = RegisterAction(new CheckDCWithoutDeliveryAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Sfr, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckStatReportWithoutDeliveryCsAction = RegisterAction(new CheckDCWithoutDeliveryAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Stat, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckPfrReportAction = RegisterAction(new CheckPfrReportAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, reportsSenderSettingsProvider, embargoDetector));
        }

        /// <summary>
        /// Mirrors RegisterCheckWithoutDelivery with the CheckDCAction class and the same six types
        /// and arguments. It has no PFR counterpart here.
        /// </summary>
        private void RegisterCheckAndDeliver(LeftPanelPagesSwitcher leftPanelPagesSwitcher, IReportsSenderSettingsProvider reportsSenderSettingsProvider, IFnsReportTypeDetector fnsReportTypeDetector, IEmbargoDetector embargoDetector, IRequestDocflowsMetricsSender requestDocflowsMetricsSender)
        {
            CheckAndDeliverFns534SubmissionAction = RegisterAction(new CheckDCAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Fns534Submission, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckAndDeliverFnsReportAction = RegisterAction(new CheckDCAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Fns, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckAndDeliverFssReportAction = RegisterAction(new CheckDCAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Fss, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckAndDeliverIonRequestAction = RegisterAction(new CheckDCAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.FnsION, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckAndDeliverSfrReportAction = RegisterAction(new CheckDCAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Sfr, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
            CheckAndDeliverStatReportAction = RegisterAction(new CheckDCAction(reportSenderCore, reportsSenderSettingsProvider, dataProvider, leftPanelPagesSwitcher, DCType.Stat, fnsReportTypeDetector, requestDocflowsMetricsSender, mainForm, embargoDetector));
        }

        /// <summary>
        /// Registers one SendAction per report type over the shared data provider and page
        /// switcher. Letters use their own class, which takes only the embargo detector.
        /// </summary>
        private void RegisterSendWithoutDelivery(LeftPanelPagesSwitcher leftPanelPagesSwitcher, IEmbargoDetector embargoDetector)
        {
            SendFns534SubmissionWithoutDeliveryAction = RegisterAction(new SendAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, DCType.Fns534Submission, embargoDetector));
            SendFnsIonRequestWithoutDeliveryAction = RegisterAction(new SendAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, DCType.FnsION, embargoDetector));
            SendFnsReportWithoutDeliveryAction = RegisterAction(new SendAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, DCType.Fns, embargoDetector));
            SendFssRequestWithoutDeliveryAction = RegisterAction(new SendAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, DCType.Fss, embargoDetector));
            SendLetterDCWithoutDeliveryAction = RegisterAction(new SendWithoutDeliveryLettersAction(embargoDetector));
            SendPfrReportDCWithoutDeliveryAction = RegisterAction(new SendAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, DCType.Pfr, embargoDetector));
            SendSfrReportDCWithoutDeliveryAction = RegisterAction(new SendAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, DCType.Sfr, embargoDetector));
            SendStatReportWithoutDeliveryAction = RegisterAction(new SendAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, DCType.Stat, embargoDetector));
            // Only Stat gets this extra send-with-check-errors command, built with the same
            // arguments as the plain Stat SendAction.
            SendStatReportWithCheckErrorsAction = RegisterAction(new SendWithCheckErrorsAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, DCType.Stat, embargoDetector));
        }

        /// <summary>
        /// Registers one SendReceiveAction per report type. These also take the main form and the
        /// configurator runner from fields, so configuratorRunner must be set before this runs.
        /// Letters again use a dedicated class.
        /// </summary>
        private void RegisterSendAndDeliver(LeftPanelPagesSwitcher leftPanelPagesSwitcher, IEmbargoDetector embargoDetector, IRequestDocflowsMetricsSender requestDocflowsMetricsSender)
        {
            SendAndDeliverFns534SubmissionAction = RegisterAction(new SendReceiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, mainForm, DCType.Fns534Submission, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            SendAndDeliverFnsIonRequestAction = RegisterAction(new SendReceiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, mainForm, DCType.FnsION, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            SendAndDeliverFnsReportAction = RegisterAction(new SendReceiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, mainForm, DCType.Fns, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            SendAndDeliverFssRequestAction = RegisterAction(new SendReceiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, mainForm, DCType.Fss, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            SendAndDeliverLetterDCAction = RegisterAction(new SendReceiveLettersAction(embargoDetector));
            SendAndDeliverPfrReportDCAction = RegisterAction(new SendReceiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, mainForm, DCType.Pfr, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            SendAndDeliverSfrReportAction = RegisterAction(new SendReceiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, mainForm, DCType.Sfr, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            SendAndDeliverStatReportAction = RegisterAction(new SendReceiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, mainForm, DCType.Stat, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
        }

        /// <summary>
        /// Registers one RequestPackagesWithSelectPeriodAction per DC type, including Letter, each
        /// fixed to its type at construction.
        /// </summary>
        private void RegisterRequestWithSelectPeriod(IEmbargoDetector embargoDetector, IRequestDocflowsMetricsSender requestDocflowsMetricsSender)
        {
            RequestFns534SubmissionPackagesWithSelectPeriodAction = RegisterAction(new RequestPackagesWithSelectPeriodAction(mainForm, reportSenderCore, DCType.Fns534Submission, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            RequestFnsIonPackagesWithSelectPeriodAction = RegisterAction(new RequestPackagesWithSelectPeriodAction(mainForm, reportSenderCore, DCType.FnsION, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            RequestFnsPackagesWithSelectPeriodAction = RegisterAction(new RequestPackagesWithSelectPeriodAction(mainForm, reportSenderCore, DCType.Fns, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            // This action receives a delegate instead of a DCType, so it reads
            // leftPanelControl.SelectedPanelDCType each time the delegate is invoked and follows
            // the panel the user is on. It also takes no metrics sender, unlike its neighbours.
            RequestFnsPackagesForPeriodAction = RegisterAction(new RequestFnsPackagesForPeriodAction(mainForm, reportSenderCore, () => leftPanelControl.SelectedPanelDCType, configuratorRunner, embargoDetector));
            RequestFssPackagesWithSelectPeriodAction = RegisterAction(new RequestPackagesWithSelectPeriodAction(mainForm, reportSenderCore, DCType.Fss, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            RequestLetterPackagesWithSelectPeriodAction = RegisterAction(new RequestPackagesWithSelectPeriodAction(mainForm, reportSenderCore, DCType.Letter, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            RequestPfrPackagesWithSelectPeriodAction = RegisterAction(new RequestPackagesWithSelectPeriodAction(mainForm, reportSenderCore, DCType.Pfr, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            RequestSfrReportPackagesWithSelectPeriodAction = RegisterAction(new RequestPackagesWithSelectPeriodAction(mainForm, reportSenderCore, DCType.Sfr, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
            RequestStatPackagesWithSelectPeriodAction = RegisterAction(new RequestPackagesWithSelectPeriodAction(mainForm, reportSenderCore, DCType.Stat, configuratorRunner, requestDocflowsMetricsSender, embargoDetector));
        }

        /// <summary>
        /// Registers one ArchiveAction per type except Letter. Every instance gets the same pair of
        /// integer arguments, 6 and 7, and differs only in DCType.
        /// </summary>
        private void RegisterArchive(LeftPanelPagesSwitcher leftPanelPagesSwitcher, IDCPresentationFactory presentationFactory, IEmbargoDetector embargoDetector)
        {
            FnsArchiveAction = RegisterAction(new ArchiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, 6, 7, leftPanelControl, presentationFactory, DCType.Fns, embargoDetector));
            FnsIonArchiveAction = RegisterAction(new ArchiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, 6, 7, leftPanelControl, presentationFactory, DCType.FnsION, embargoDetector));
            Fns534SubmissionArchiveAction = RegisterAction(new ArchiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, 6, 7, leftPanelControl, presentationFactory, DCType.Fns534Submission, embargoDetector));
            FssArchiveAction = RegisterAction(new ArchiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, 6, 7, leftPanelControl, presentationFactory, DCType.Fss, embargoDetector));
            PfrArchiveAction = RegisterAction(new ArchiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, 6, 7, leftPanelControl, presentationFactory, DCType.Pfr, embargoDetector));
            StatArchiveAction = RegisterAction(new ArchiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, 6, 7, leftPanelControl, presentationFactory, DCType.Stat, embargoDetector));
            SfrArchiveAction = RegisterAction(new ArchiveAction(reportSenderCore, dataProvider, leftPanelPagesSwitcher, 6, 7, leftPanelControl, presentationFactory, DCType.Sfr, embargoDetector));
        }

        /// <summary>
        /// Registers one RequestPrintedFormsAction for each of six types over the shared data
        /// provider.
        /// </summary>
        private void RegisterRequestPrintedForms(IEmbargoDetector embargoDetector)
        {
            RequestFns534SubmissionPrintedFormsAction = RegisterAction(new RequestPrintedFormsAction(reportSenderCore, dataProvider, DCType.Fns534Submission, embargoDetector));
            RequestFnsPrintedFormsAction = RegisterAction(new RequestPrintedFormsAction(reportSenderCore, dataProvider, DCType.Fns, embargoDetector));
            RequestFssPrintedFormsAction = RegisterAction(new RequestPrintedFormsAction(reportSenderCore, dataProvider, DCType.Fss, embargoDetector));
            RequestPfrPrintedFormsAction = RegisterAction(new RequestPrintedFormsAction(reportSenderCore, dataProvider, DCType.Pfr, embargoDetector));
            RequestSfrReportPrintedFormsAction = RegisterAction(new RequestPrintedFormsAction(reportSenderCore, dataProvider, DCType.Sfr, embargoDetector));
            RequestStatPrintedFormsAction = RegisterAction(new RequestPrintedFormsAction(reportSenderCore, dataProvider, DCType.Stat, embargoDetector));
        }

        /// <summary>
        /// Builds web-editor commands for Fns and Stat only. Each takes the export-form factory and
        /// the editing-possibility detector, so availability can be decided per DC.
        /// </summary>
        private void RegisterEdit(IEmbargoDetector embargoDetector, IKELiteWebEditorExportFormFactory keLiteWebEditorExportFormFactory, IKELiteWebEditingPossibilityDetector keLiteWebEditingPossibilityDetector)
        {
            EditFnsDCAction = RegisterAction(new EditDCAction(embargoDetector, DCType.Fns, dataProvider, reportSenderCore, keLiteWebEditorExportFormFactory, mainForm, keLiteWebEditingPossibilityDetector));
            EditStatDCAction = RegisterAction(new EditDCAction(embargoDetector, DCType.Stat, dataProvider, reportSenderCore, keLiteWebEditorExportFormFactory, mainForm, keLiteWebEditingPossibilityDetector));
        }

        /// <summary>
        /// Routes six data-provider events into one refresh path. Add, change and removal events
        /// discard their payload and re-read the full descriptor list, while rebuild and focus
        /// events pass their own list straight through. The handlers are never unsubscribed, so
        /// this object stays reachable from the data provider for as long as the provider lives.
        /// </summary>
        private void Subscribe()
        {
            dataProvider.DCsAdded += DataProviderChanged;
            dataProvider.DCsChanged += DataProviderChanged;
            // The lambda drops the event's argument so the parameterless DataProviderRemoved can
            // serve both removal events.
            dataProvider.DCsRemoved += arg => DataProviderRemoved();
            dataProvider.DCsRemovedFromDatabase += DataProviderRemoved;
            dataProvider.Rebuilded += DataProviderFocusedChanged;
            dataProvider.FocusedChanged += DataProviderFocusedChanged;
        }

        /// <summary>
        /// Fills in DCChangeInfo.NewDC so the add and change events, which pass only the DC list,
        /// can reuse the two-argument overload.
        /// </summary>
        private void DataProviderChanged(IList<IDCViewDescriptor> dcs)
        {
            DataProviderChanged(dcs, DCChangeInfo.NewDC);
        }

        /// <summary>
        /// Both the changed DCs and the change kind are ignored. Actions are always refreshed
        /// against the complete set from GetDCDescriptors, not just the affected items.
        /// </summary>
        private void DataProviderChanged(IList<IDCViewDescriptor> dcs, DCChangeInfo dcChangeType)
        {
            DataProviderFocusedChanged(dataProvider.GetDCDescriptors());
        }

        /// <summary>
        /// Removal passes no list, so the current descriptors are re-read after the removal has
        /// taken effect.
        /// </summary>
        private void DataProviderRemoved()
        {
            DataProviderFocusedChanged(dataProvider.GetDCDescriptors());
        }

        /// <summary>
        /// The single point where action states are refreshed. The panel type is read once per
        /// notification, so every action is updated against the same type and the same descriptor
        /// list, in registration order.
        /// </summary>
        private void DataProviderFocusedChanged(IList<IDCViewDescriptor> anDCs)
        {
            DCType currentType = leftPanelControl.SelectedPanelDCType;
            foreach (MainFormAction action in actionsList)
                action.UpdateState(currentType, anDCs);
        }

        /// <summary>
        /// Records the action for later UpdateState calls and returns the same instance, so a
        /// caller can register and assign a property in one expression. Registering the same
        /// instance twice would add it twice and it would be updated twice per event.
        /// </summary>
        private MainFormAction RegisterAction(MainFormAction action)
        {
            actionsList.Add(action);
            return action;
        }

        /// <summary>
        /// Main window handed to most actions as their owner and UI context.
        /// </summary>
        private readonly MainForm mainForm;
        /// <summary>
        /// Core service shared by nearly every action and queried for active accounts in
        /// GetRequestPackagesActions.
        /// </summary>
        private readonly ReportSenderCore reportSenderCore;
        /// <summary>
        /// Kept in a field because RegisterSendAndDeliver, RegisterRequestWithSelectPeriod and
        /// GetRequestPackagesActions read it after construction.
        /// </summary>
        private readonly IConfiguratorRunner configuratorRunner;
        /// <summary>
        /// Taken from the DC list view in the constructor. It supplies the descriptors and raises
        /// the events that Subscribe handles.
        /// </summary>
        private readonly DCListDataProvider dataProvider;
        /// <summary>
        /// Source of the selected panel DCType, read on every refresh, by the lazy delegate in
        /// RegisterRequestWithSelectPeriod and in GetRequestPackagesActions.
        /// </summary>
        private readonly LeftPanelControl leftPanelControl;
        /// <summary>
        /// Created by its field initializer, which runs before the constructor body, so it exists
        /// before the first RegisterAction call. It holds every action that receives UpdateState.
        /// </summary>
        private readonly List<MainFormAction> actionsList = new List<MainFormAction>();
    }
}
