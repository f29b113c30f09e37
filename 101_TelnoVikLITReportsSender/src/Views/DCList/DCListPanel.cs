/*
 * Lays out the banner, notices, filter box, docflow list and documents view. The expected order of
 * calls is InitDataProvider, then Initialize, then UpdateDCPresentation, and ShowSelected does
 * nothing until the presentation and core are set. Changes of focus in the list and filter changes
 * in the left panel both lead to ShowSelected. ShowSelected redraws the banner and the documents
 * and marks a docflow read when it is selected alone. Typing in the filter box goes through
 * ApplyFilter to the list's data provider.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.UiCommands;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;
using TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Print;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications;
using TelnoVik.LIT.ReportsSender.Views.OrganizationFilter;

namespace TelnoVik.LIT.ReportsSender.Views.DCList
{
    /// <summary>
    /// The right part of the main window: the banner of the selected docflow, the notices, the box that narrows the
    /// list by words, the list of docflows and, under it, the documents of the selected docflow. Files dropped on the
    /// list are added; a docflow selected alone is marked read.
    /// </summary>
    public class DCListPanel : UserControl, IEventSubscriber<SelectDCsCommandEvent>
    {
        public DCListPanel()
        {
            // Controls added later are docked first. So the notices sit at the very top, the
            // filter box goes below them and the list fills the rest.
            DCListView = new DCListView {Dock = DockStyle.Fill, AllowDrop = true};
            bannerView = new BannerView {Dock = DockStyle.Top};
            notificationsContainer = new NotificationsContainerUserControl {Dock = DockStyle.Top};
            filterTextBox = new TextBox {Dock = DockStyle.Top};
            filterTextBox.TextChanged += (sender, args) => ApplyFilter();
            documentsView = new DCDocumentsView {Dock = DockStyle.Fill};
            splitContainer = new SplitContainer {Dock = DockStyle.Fill, Orientation = Orientation.Horizontal};
            splitContainer.Panel1.Controls.Add(DCListView);
            splitContainer.Panel1.Controls.Add(filterTextBox);
            splitContainer.Panel1.Controls.Add(notificationsContainer);
            splitContainer.Panel2.Controls.Add(documentsView);
            Controls.Add(splitContainer);
            // The banner is added after the split container, so it takes the top of the panel and
            // the split fills what remains.
            Controls.Add(bannerView);
        }

        public DCListView DCListView { get; }

        /// <summary>Makes the list's provider; it follows the core's removals, the resending of docflows and the requests to select docflows.</summary>
        internal DCListDataProvider InitDataProvider([NotNull] INotificationBus notificationBus, [NotNull] ISynchronizationContext synchronizationContext)
        {
            // The list view creates the provider bound to the given synchronization context.
            var dataProvider = DCListView.InitDataProvider(synchronizationContext);
            // All three handlers are called in synchronizationContext, so they update the controls
            // on the context's thread.
            notificationBus.ForEvent<DCRemovedEvent>().WeakReference.InContext(synchronizationContext).Subscribe(dataProvider);
            notificationBus.ForEvent<DCSendDateTimeUpdatedEvent>().WeakReference.InContext(synchronizationContext).Subscribe(dataProvider);
            notificationBus.ForEvent<SelectDCsCommandEvent>().WeakReference.InContext(synchronizationContext).Subscribe(this);
            // The docflows passed to the handler are ignored; ShowSelected reads the selection
            // from the provider again.
            dataProvider.FocusedChanged += dcs => ShowSelected();
            // Clearing a box that has text raises TextChanged, which runs ApplyFilter once more.
            dataProvider.FilterReset += () => filterTextBox.Clear();
            return dataProvider;
        }

        public void Initialize([NotNull] ReportSenderCore reportSenderCore,
                               [NotNull] ContextMenu documentContextMenu,
                               [NotNull] IDCsAddingFilesProcessor addingService,
                               [NotNull] ViewSettingsProvider viewSettingsProvider,
                               [NotNull] OrganizationFilterDataProvider organizationFilterDataProvider,
                               [NotNull] LeftPanelControl leftPanelControl,
                               [NotNull] IDCPresentationFactory presentationFactory,
                               [NotNull] IDCCommonCore dcCommonCore,
                               [NotNull] IBadDCCore badDCCore,
                               [NotNull] IConfiguratorRunner configuratorRunner,
                               [NotNull] IDocumentsPrinter documentsPrinter,
                               [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider,
                               [NotNull] IBadDCsMetricsSender badDCsMetricsSender,
                               [NotNull] IBrowser browser)
        {
            // Only these four arguments are kept in fields; the rest are used only during this
            // call.
            this.reportSenderCore = reportSenderCore ?? throw new ArgumentNullException(nameof(reportSenderCore));
            this.dcCommonCore = dcCommonCore ?? throw new ArgumentNullException(nameof(dcCommonCore));
            this.organizationFilterDataProvider = organizationFilterDataProvider ?? throw new ArgumentNullException(nameof(organizationFilterDataProvider));
            this.leftPanelControl = leftPanelControl ?? throw new ArgumentNullException(nameof(leftPanelControl));
            DCListView.ContextMenu = documentContextMenu;
            DCListView.Initialize(viewSettingsProvider);
            DCListView.FilesDroped += addingService.Process;
            bannerView.Browser = browser;
            // ParentForm is read now, so the form the panel sits in at this moment is the one that
            // is passed.
            documentsView.ActionsProvider = new DocumentRepresentationActionsProvider(reportSenderCore, documentsPrinter, documentsView, ParentForm, configuratorRunner,
                                                                                      badDCsMetricsSender, browser);
            leftPanelControl.FilterSelected += filter => ShowSelected();
            // The notices container is registered with the holder taken from KEContainer.
            KEContainer.Instance.Get<INotificationsContainerHolder>().RegisterNotificationsContainer(notificationsContainer);
        }

        /// <summary>The list shows the docflows of the provider with the columns of the kind.</summary>
        public void UpdateDCPresentation([NotNull] IDCPresentation dcPresentation, [NotNull] IDCDataProvider dcDataProvider)
        {
            // The presentation is stored first because ShowSelected, at the end of this method,
            // does nothing without it.
            presentation = dcPresentation ?? throw new ArgumentNullException(nameof(dcPresentation));
            DCListView.SetPresentation(dcPresentation);
            DCListView.DataProvider.SetParentDataProvider(dcDataProvider);
            // The provider hands its docflows to the list anew (the list's own rebuild keeps its rows).
            (dcDataProvider as DCDataProvider)?.Rebuild();
            ShowSelected();
        }

        public void SetViewSettings([NotNull] DCListPanelSettings settings)
        {
            // The saved value is the height of the lower pane. For example, with a container 600
            // high and a saved 200, the splitter goes to 400. A value of 0 or 600 or more is
            // ignored.
            if (settings.DcViewPanelHeight > 0 && settings.DcViewPanelHeight < splitContainer.Height)
                splitContainer.SplitterDistance = splitContainer.Height - settings.DcViewPanelHeight;
            documentsView.DocumentTreeViewWidth = settings.DocumentTreeViewWidth;
        }

        public DCListPanelSettings GetViewSettings()
        {
            // Stores the lower pane's height, the inverse of SetViewSettings, so a later resize
            // keeps the documents pane at the same size.
            return new DCListPanelSettings(splitContainer.Height - splitContainer.SplitterDistance, documentsView.DocumentTreeViewWidth);
        }

        /// <summary>Selects in the list those of the docflows it shows.</summary>
        public void OnEvent(SelectDCsCommandEvent anEvent)
        {
            // Ids the list does not currently hold are dropped before selecting.
            DCListView.Select(anEvent.DCIds.Where(id => DCListView.ItemsModel.ContainsKey(id)).ToList());
        }

        private void ApplyFilter()
        {
            // Words are split on spaces and tabs, for example "alpha  beta" gives two words. Text
            // made only of blanks gives no words, which resets the filter.
            var words = filterTextBox.Text.Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
            var dataProvider = DCListView.DataProvider;
            // Text typed before the provider or the column settings exist is ignored.
            if (dataProvider == null || DCListView.ColumnsSettingsList == null)
                return;
            if (words.Length == 0)
                dataProvider.ResetFilter();
            else
                dataProvider.ApplyFilter(words, DCListView.ColumnsSettingsList.Columns);
            // Passing null removes any highlighting.
            DCListView.HighlightSearchStrings(words.Length == 0 ? null : words);
        }

        /// <summary>The banner and the documents of the docflow selected alone (it is marked read); the banner of the node otherwise.</summary>
        private void ShowSelected()
        {
            // Before Initialize and UpdateDCPresentation have both run, nothing is shown.
            if (presentation == null || reportSenderCore == null)
                return;
            var selected = DCListView.DataProvider.GetDCDescriptors();
            if (selected.Count != 1)
            {
                documentsView.Clear();
                // With none selected, the presentation supplies the text; with several, the count
                // is shown, for example 3 gives the fixed prefix followed by 3.
                var text = selected.Count == 0 ? presentation.BannerViewPresentation.GetNoDcsSelectedText() : "Выделено: " + selected.Count;
                bannerView.ShowBanner(BannerView.Style.NeutralStyle, HeaderOf(text), null);
                return;
            }
            var descriptor = selected[0];
            var dc = reportSenderCore.FindDC(descriptor);
            // When the docflow cannot be found, the documents are cleared and the banner keeps its
            // previous content.
            if (dc == null)
            {
                documentsView.Clear();
                return;
            }
            presentation.BannerViewPresentation.GetDescriptionForDC(dc, out var style, out var bannerText, out var helpLink);
            bannerView.ShowBanner(style, bannerText, helpLink);
            documentsView.ShowDC(dc, presentation);
            // Only an unread docflow is marked, and only its own id is sent.
            if (!descriptor.IsRead)
                dcCommonCore.ChangeReadState(true, new[] {descriptor.Id});
        }

        /// <summary>The text under the name of the node and of the organization shown.</summary>
        private string HeaderOf(string text)
        {
            var organization = organizationFilterDataProvider?.ActiveOrganizationTitle;
            // The node title is used only when the left panel shows a status filter rather than
            // the search panel.
            var node = leftPanelControl != null && !leftPanelControl.IsSearchPanelSelected && leftPanelControl.CurrentDataProvider is StatusFilter.StatusFilterDataProvider statusProvider
                           ? statusProvider.SelectedFilter.GetHeaderTitle()
                           : null;
            // Empty parts are skipped. A node title and an organization are joined with a dash,
            // and the text follows on a new line. With neither part, the text stands alone.
            var header = string.Join(" — ", new[] {node, organization}.Where(part => !string.IsNullOrEmpty(part)));
            return header.Length == 0 ? text : header + Environment.NewLine + text;
        }

        private readonly BannerView bannerView;
        private readonly NotificationsContainerUserControl notificationsContainer;
        private readonly TextBox filterTextBox;
        private readonly DCDocumentsView documentsView;
        private readonly SplitContainer splitContainer;
        /// <summary>
        /// These fields stay null until Initialize, or UpdateDCPresentation for presentation, sets
        /// them.
        /// </summary>
        private ReportSenderCore reportSenderCore;
        private IDCCommonCore dcCommonCore;
        private OrganizationFilterDataProvider organizationFilterDataProvider;
        private LeftPanelControl leftPanelControl;
        private IDCPresentation presentation;
    }
}
