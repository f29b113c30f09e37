/*
 * Keeps a virtual list view of DC descriptors in step with a parent data provider and with DC
 * notification events, and lets the user filter that list by text. Each parent change (add,
 * change, remove or rebuild) first drops any active filter. It then keeps only descriptors
 * accepted by both the base provider and the presentation, and updates the list view. Last, it
 * snapshots the list into items, the unfiltered source that ApplyFilter and ResetFilter later
 * rebuild the list from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;
using TelnoVik.LIT.ReportsSender.Views.Search;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;

namespace TelnoVik.LIT.ReportsSender.Views.DCList
{
    /// <summary>
    /// Presentation must be set before any parent event or filter call, since IsAccepted and
    /// ApplyFilter read it.
    /// </summary>
    internal class DCListDataProvider : DCDataProvider,
                                        IEventSubscriber<DCSendDateTimeUpdatedEvent>,
                                        IEventSubscriber<DCRemovedEvent>
    {
        public DCListDataProvider(ListViewExtendedVirtual<Guid, IDCViewDescriptor> listView, [NotNull] ISynchronizationContext uiContext) : base(uiContext)
        {
            this.listView = listView;
        }
        /// <summary>
        /// A removal event takes the same path as a parent removal, so an accepted DC leaves the
        /// list; DCsRemovedFromDatabase is raised afterwards even when the DC was not accepted and
        /// the list stayed unchanged.
        /// </summary>
        void IEventSubscriber<DCRemovedEvent>.OnEvent(DCRemovedEvent anEvent)
        {
            OnParentDataProviderDCsRemoved(new[] {DCViewDescriptorFactory.Create(anEvent.DC)});
            DCsRemovedFromDatabase();
        }

        /// <summary>
        /// Only a DC already in DCs and still accepted is updated; an unknown id or a rejected DC
        /// is ignored, and only the row at the index AddOrUpdateItem returns is redrawn.
        /// </summary>
        void IEventSubscriber<DCSendDateTimeUpdatedEvent>.OnEvent(DCSendDateTimeUpdatedEvent dateTimeChangedEvent)
        {
            var changedDCId = new Guid(dateTimeChangedEvent.DCId);
            var changedDC = DCs.FindItem(changedDCId);
            if (changedDC != null && IsAccepted(changedDC))
            {
                changedDC.SendTime = dateTimeChangedEvent.SendDateTime;
                int dcIndex = DCs.AddOrUpdateItem(changedDC);
                listView.RedrawItem(dcIndex);
            }
        }

        public bool IsSelectedOne()
        {
            return listView.SelectedIndices.Count == 1;
        }

        /// <summary>
        /// Each selected row index is looked up at the same position in DCs, so the result follows
        /// the order of the selection indexes and is empty when nothing is selected.
        /// </summary>
        public override IList<IDCViewDescriptor> GetDCDescriptors()
        {
            return listView.SelectedItemsIndexes.Select(index => DCs[index]).ToList();
        }

        public override void Rebuild()
        {
            base.Rebuild();
            // Set after the base rebuild so the empty-list text reflects the current parent
            // provider and its search state.
            listView.SetEmptyListMessage(GetEmptyListMessage());
        }

        public void ApplyFilter(string[] filterStrings, IList<ColumnSettings> columnSettings)
        {
            // Stored so ResetFilterInternal can tell on the next parent change whether a non-empty
            // filter is active.
            this.filterStrings = filterStrings;
            var dcListFiltrator = new DCListFiltrator(Presentation.DCListPresentation.Columns, columnSettings);
            // Filters the saved snapshot rather than the current list contents, so successive
            // filters replace each other instead of narrowing further.
            this.listView.SetItems(dcListFiltrator.Filter(items, filterStrings));
        }

        public void ResetFilter()
        {
            ResetFilterInternal();
            listView.SetItems(items);
        }

        public override bool IsAccepted(IDCViewDescriptor dc)
        {
            // A DC must pass both the base provider's check and the presentation's own acceptance
            // rule.
            return base.IsAccepted(dc) && Presentation.DCListPresentation.Accept(dc);
        }

        #region Свойства

        public IListWithKey<Guid, IDCViewDescriptor> DCs => dcs;

        public IDCPresentation Presentation { private get; set; }

        #endregion

        #region Вызов событий
        internal void FireFocusedChanged(object sender, EventArgs args)
        {
            // Reads the current selection and raises FocusedChanged through uiContext rather than
            // directly on the calling thread.
            uiContext.Send(new MethodInvoker(() => FocusedChanged(GetDCDescriptors())));
        }

        #endregion

        #region Реализация события родителя
        protected override void OnParentDataProviderDCsAdded(IList<IDCViewDescriptor> dcsNew)
        {
            ResetFilterInternal();
            var dcsAccepted = GetAccepted(dcsNew);
            // When no descriptor is accepted, nothing is added, snapshotted or raised.
            if (!dcsAccepted.IsEmpty())
            {
                listView.Add(dcsAccepted);
                SaveOriginalItems();
                FireFocusedChanged(null, EventArgs.Empty);
            }
        }

        protected override void OnParentDataProviderDCsChanged(IList<IDCViewDescriptor> dcsChanged, DCChangeInfo dcChangeInfo)
        {
            // Like add and remove, a change drops any active filter.
            ResetFilterInternal();
            var dcsAccepted = GetAccepted(dcsChanged);
            if (!dcsAccepted.IsEmpty())
            {
                listView.Update(dcsAccepted);
                SaveOriginalItems();
                // Listeners receive only the accepted subset, not everything the parent reported.
                FireChanged(dcsAccepted, dcChangeInfo);
                FireFocusedChanged(null, EventArgs.Empty);
            }
        }

        protected override void OnParentDataProviderDCsRemoved(IList<IDCViewDescriptor> dcsRemoved)
        {
            ResetFilterInternal();
            var dcsAccepted = GetAccepted(dcsRemoved);
            if (!dcsAccepted.IsEmpty())
            {
                listView.Remove(dcsAccepted);
                SaveOriginalItems();
                FireDCsRemoved(dcsAccepted);
                FireFocusedChanged(null, EventArgs.Empty);
            }
        }

        protected override void OnParentDataProviderRebuilded(IList<IDCViewDescriptor> dcsNew)
        {
            ResetFilterInternal();
            // Unlike the other handlers, a rebuild replaces the whole list and raises focus change
            // even when nothing is accepted, leaving an empty list.
            listView.SetItems(GetAccepted(dcsNew));
            SaveOriginalItems();
            Rebuild();
            FireFocusedChanged(null, EventArgs.Empty);
        }

        #endregion

        #region Фильтрация
        private void SaveOriginalItems()
        {
            // Taken right after the list view changes; ApplyFilter and ResetFilter rebuild the
            // list from this copy.
            items = listView.ItemsModel.Values.ToList();
        }

        private void ResetFilterInternal()
        {
            // An array holding only null or empty strings counts as no filter, so FilterReset
            // fires only when a real filter is dropped; the list view itself is not restored here,
            // because the caller replaces or updates it next.
            if (filterStrings == null || filterStrings.All(string.IsNullOrEmpty))
                return;
            filterStrings = null;
            FilterReset();
        }

        #endregion

        private string GetEmptyListMessage()
        {
            // A status-filter parent always gets its no-data text, and a search parent gets its
            // no-match text only after a search has run; any other case yields an empty message.
            if (ParentDataProvider is StatusFilterDataProvider)
                return "Нет данных для просмотра";
            if (ParentDataProvider is SearchDataProvider && ((SearchDataProvider)ParentDataProvider).SearchingExecuted)
                return "Нет документов, удовлетворяющих условиям поиска";
            return string.Empty;
        }

        private IList<IDCViewDescriptor> GetAccepted(IEnumerable<IDCViewDescriptor> anDCs)
        {
            return anDCs.Where(IsAccepted).ToList();
        }
        /// <summary>
        /// Events start with empty handlers so they can be raised without a null check when nobody
        /// has subscribed.
        /// </summary>
        public event Action<IList<IDCViewDescriptor>> FocusedChanged = dcs => { };
        public event Action DCsRemovedFromDatabase = () => { };
        public event Action FilterReset = () => { };
        /// <summary>
        /// Keyed by descriptor Id, which lets the send-date handler find a DC by its Guid.
        /// </summary>
        private readonly IListWithKey<Guid, IDCViewDescriptor> dcs = new ListWithKey<Guid, IDCViewDescriptor>(descriptor => descriptor.Id);
        [CanBeNull]
        private string[] filterStrings;
        private readonly ListViewExtendedVirtual<Guid, IDCViewDescriptor> listView;
        /// <summary>
        /// Unset until a parent event first calls SaveOriginalItems.
        /// </summary>
        private IList<IDCViewDescriptor> items;
    }
}
