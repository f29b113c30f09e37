using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using TelnoVik.LIT.ReportsSender.Views.Search;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Views
{
    /// <summary>
    /// The main window's left panel: a page a kind of docflow with its status tree (its caption counts the kind's
    /// unread docflows), and the search page. Selecting a page, or a node of its tree, chooses what the list shows.
    /// </summary>
    public class LeftPanelControl : UserControl, IEventSubscriber<UnReadCountProbablyUpdatedEvent>
    {
        public const string SearchPanelName = "Search";

        public LeftPanelControl()
        {
            outlookPanelControl = new OutlookPanelControl {Dock = DockStyle.Fill};
            Controls.Add(outlookPanelControl);
            markAllAsReadMenuItem = new MenuItem("Пометить все как прочитанные");
            markAllAsUnreadMenuItem = new MenuItem("Пометить все как непрочитанные");
            treeContextMenu = new ContextMenu(new[] {markAllAsReadMenuItem, markAllAsUnreadMenuItem});
        }

        /// <summary>A page was selected: the presentation of its kind and the provider of what it shows.</summary>
        public event Action<IDCPresentation, DCDataProvider> OnViewSelected = delegate { };

        /// <summary>A node of a status tree was selected.</summary>
        public event Action<IFilter> FilterSelected = delegate { };

        /// <summary>Makes a page a kind of docflow the program presents, and the search page.</summary>
        public void Initialize([NotNull] ISessionContainerFactory sessionContainerFactory, [NotNull] IDCPresentationFactory presentationFactory,
                               [NotNull] ISynchronizationContext synchronizationContext, [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider)
        {
            this.presentationFactory = presentationFactory ?? throw new ArgumentNullException(nameof(presentationFactory));
            foreach (var presentation in presentationFactory.GetAll())
            {
                var view = new StatusFilterView(presentation, synchronizationContext, treeContextMenu);
                view.FilterSelected += filter => FilterSelected(filter);
                var panel = new OutlookPanelControl.OutlookPanel(presentation.DCType, presentation.Title, view);
                statusPanels.Add(new StatusPanel(presentation, view, panel));
                outlookPanelControl.AddPanel(panel);
            }
            SearchPanel = new SearchPanel(sessionContainerFactory, presentationFactory, synchronizationContext, reportsSenderSettingsProvider);
            SearchPanel.DCTypeSelected += dcType =>
                {
                    if (IsSearchPanelSelected)
                        OnViewSelected(presentationFactory.Get(dcType), SearchPanel.DataProvider);
                };
            searchOutlookPanel = new SearchOutlookPanel(SearchPanel);
            outlookPanelControl.AddPanel(searchOutlookPanel);
            outlookPanelControl.Init(synchronizationContext);
            outlookPanelControl.PanelSelected += PanelSelected;
        }

        public SearchPanel SearchPanel { get; private set; }

        public bool IsSearchPanelSelected => outlookPanelControl.SelectedPanel == searchOutlookPanel;

        /// <summary>The kind of docflow of the selected page (the kind searched for, on the search page).</summary>
        public DCType SelectedPanelDCType => outlookPanelControl.SelectedPanel.DCType;

        /// <summary>The name of the selected page: its presentation's name, or <see cref="SearchPanelName"/>. An unknown name selects nothing.</summary>
        public string SelectedPanelName
        {
            get => IsSearchPanelSelected ? SearchPanelName : FindStatusPanel(outlookPanelControl.SelectedPanel)?.Presentation.Name;
            set
            {
                if (value == SearchPanelName)
                    SelectSearchPanel();
                var statusPanel = statusPanels.FirstOrDefault(panel => panel.Presentation.Name == value);
                if (statusPanel != null)
                    outlookPanelControl.SelectPanel(statusPanel.OutlookPanel);
            }
        }

        /// <summary>What the selected page shows.</summary>
        public DCDataProvider CurrentDataProvider => ((IDataProviderControl)outlookPanelControl.SelectedPanel.Control).DataProvider;

        public void SelectPanel(DCType dcType)
        {
            var statusPanel = statusPanels.FirstOrDefault(panel => panel.Presentation.DCType == dcType);
            if (statusPanel != null)
                outlookPanelControl.SelectPanel(statusPanel.OutlookPanel);
        }

        /// <summary>The search page, searching the kind of the page selected before.</summary>
        public void SelectSearchPanel()
        {
            if (IsSearchPanelSelected)
                return;
            var dcType = SelectedPanelDCType;
            outlookPanelControl.SelectPanel(searchOutlookPanel);
            SearchPanel.SetDCType(dcType);
        }

        /// <summary>Shows the page of the kind of the docflows (they are active), unless it is shown.</summary>
        public void SwitchOnActiveDCs([NotNull] IList<IDCViewDescriptor> dcs)
        {
            var dcType = dcs.Select(dc => (DCType?)dc.DCType).FirstOrDefault();
            if (dcType != null && (IsSearchPanelSelected || SelectedPanelDCType != dcType.Value))
                SelectPanel(dcType.Value);
        }

        /// <summary>The status trees show what the parent provider holds; the bus is not needed by them.</summary>
        public void SetParentDataProviderAndBusForViews([NotNull] IDCDataProvider parentDataProvider, [NotNull] INotificationBus notificationBus)
        {
            if (notificationBus == null) throw new ArgumentNullException(nameof(notificationBus));
            foreach (var statusPanel in statusPanels)
                statusPanel.View.DataProvider.SetParentDataProvider(parentDataProvider);
        }

        /// <summary>The list's provider follows the page shown, from the first page shown on (the list shows a page with its presentation).</summary>
        internal void SetChildProvider([NotNull] DCListDataProvider childProvider)
        {
            this.childProvider = childProvider ?? throw new ArgumentNullException(nameof(childProvider));
        }

        /// <summary>The items of the trees' menu that mark all the docflows shown as read (or unread).</summary>
        public MenuItem[] GetChangeReadStateForAllMenuItems(bool markAsRead)
        {
            return new[] {markAsRead ? markAllAsReadMenuItem : markAllAsUnreadMenuItem};
        }

        /// <summary>The archive nodes show how many docflows of their kind are archived.</summary>
        public void ArchiveChanged(Dictionary<DCType, long> archivedCounts)
        {
            foreach (var statusPanel in statusPanels)
            {
                if (archivedCounts.TryGetValue(statusPanel.Presentation.DCType, out var count))
                    statusPanel.View.SetArchivedCount(count);
            }
        }

        public void OnEvent(UnReadCountProbablyUpdatedEvent anEvent)
        {
            foreach (var statusPanel in statusPanels.Where(panel => panel.Presentation.DCType == anEvent.DCType))
            {
                var title = statusPanel.Presentation.Title + (anEvent.UnReadCount > 0 ? " (" + anEvent.UnReadCount + ")" : string.Empty);
                outlookPanelControl.UpdateText(statusPanel.OutlookPanel, title);
            }
        }

        private void PanelSelected(IDataProviderControl providerControl)
        {
            var dataProvider = providerControl.DataProvider;
            childProvider?.SetParentDataProvider(dataProvider);
            var presentation = providerControl is StatusFilterView view ? view.Presentation : presentationFactory.Get(SearchPanel.DCType);
            OnViewSelected(presentation, dataProvider);
            if (providerControl is StatusFilterView statusView)
                FilterSelected(statusView.StatusFilterDataProvider.SelectedFilter);
        }

        [CanBeNull]
        private StatusPanel FindStatusPanel(OutlookPanelControl.OutlookPanel panel)
        {
            return statusPanels.FirstOrDefault(statusPanel => statusPanel.OutlookPanel == panel);
        }

        private class StatusPanel
        {
            public StatusPanel(IDCPresentation presentation, StatusFilterView view, OutlookPanelControl.OutlookPanel outlookPanel)
            {
                Presentation = presentation;
                View = view;
                OutlookPanel = outlookPanel;
            }

            public IDCPresentation Presentation { get; }
            public StatusFilterView View { get; }
            public OutlookPanelControl.OutlookPanel OutlookPanel { get; }
        }

        private readonly OutlookPanelControl outlookPanelControl;
        private readonly ContextMenu treeContextMenu;
        private readonly MenuItem markAllAsReadMenuItem;
        private readonly MenuItem markAllAsUnreadMenuItem;
        private readonly List<StatusPanel> statusPanels = new List<StatusPanel>();
        private IDCPresentationFactory presentationFactory;
        private SearchOutlookPanel searchOutlookPanel;
        private DCListDataProvider childProvider;
    }
}
