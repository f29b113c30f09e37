/*
 * Keeps a set of status filters in step with the parent provider's docflows of one type,
 * presentation.DCType. It passes on to its own listeners only those that the selected filter
 * accepts. Each parent event is first narrowed to the kind, then given to every filter, and then
 * turned into added, removed or changed notifications for the shown subset. Selecting a filter
 * raises FilterSelected before the rebuild. The selection starts on the presentation's root
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    /// <summary>
    /// The docflows of one kind that the selected node of the kind's status tree accepts. Every node of the tree (and
    /// its unread variants) holds the docflows of the parent that it accepts, so the tree shows their counts.
    /// </summary>
    public class StatusFilterDataProvider : DCDataProvider
    {
        public StatusFilterDataProvider([NotNull] IDCPresentation presentation, [NotNull] IEnumerable<IFilter> filters, [NotNull] ISynchronizationContext uiContext)
            : base(uiContext)
        {
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            // The filters are taken once as an array. Later changes to the caller's sequence do
            // not reach the provider.
            this.filters = filters.ToArray();
            selectedFilter = presentation.StatusFilterViewPresentation.GetRootFilter();
        }

        public IDCPresentation Presentation => presentation;

        public IFilter SelectedFilter => selectedFilter;

        /// <summary>Shows the docflows of the node.</summary>
        public void SelectFilter([NotNull] IFilter filter)
        {
            selectedFilter = filter ?? throw new ArgumentNullException(nameof(filter));
            // Listeners hear of the new filter before the docflow list is rebuilt for it.
            FilterSelected(filter);
            Rebuild();
        }

        /// <summary>Goes back to the root of the tree when the node shown would hide any of the docflows.</summary>
        public void MatchFilter([NotNull] IList<IDCViewDescriptor> dcs)
        {
            var root = presentation.StatusFilterViewPresentation.GetRootFilter();
            // Only docflows of this kind are checked. For example, if a leaf is selected and one
            // new docflow of the kind is not accepted by it, the view falls back to the root. An
            // empty list, or the root already selected, leaves the selection as it is.
            if (selectedFilter != root && !dcs.Where(dc => dc.DCType == presentation.DCType).All(selectedFilter.Accepted))
                SelectFilter(root);
        }

        public override IList<IDCViewDescriptor> GetDCDescriptors()
        {
            // The docflows come from the selected filter's own DCs and are checked again with
            // IsAccepted.
            return selectedFilter.DCs.Where(IsAccepted).ToList();
        }

        public override bool IsAccepted(IDCViewDescriptor dc)
        {
            return base.IsAccepted(dc) && dc.DCType == presentation.DCType && selectedFilter.Accepted(dc);
        }

        public event Action<IFilter> FilterSelected = delegate { };

        /// <summary>
        /// Every filter gets CleanUp before it receives the rebuilt docflows of the kind, then the
        /// provider rebuilds its own list.
        /// </summary>
        protected override void OnParentDataProviderRebuilded(IList<IDCViewDescriptor> dcs)
        {
            var ofKind = OfKind(dcs);
            foreach (var filter in filters)
            {
                filter.CleanUp();
                filter.FilterArrayNew(ofKind);
            }
            Rebuild();
        }

        protected override void OnParentDataProviderDCsAdded(IList<IDCViewDescriptor> dcs)
        {
            var ofKind = OfKind(dcs);
            foreach (var filter in filters)
                filter.FilterArrayNew(ofKind);
            // The filters see all new docflows of the kind, but listeners get only those the
            // selected filter accepts.
            FireAdded(ofKind.Where(IsAccepted).ToList());
        }

        protected override void OnParentDataProviderDCsChanged(IList<IDCViewDescriptor> dcs, DCChangeInfo dcChangeInfo)
        {
            var ofKind = OfKind(dcs);
            // The shown set is taken before the filters are updated, so it reflects the statuses
            // before the change.
            var wereShown = ofKind.Where(dc => selectedFilter.Contains(dc)).ToList();
            foreach (var filter in filters)
                filter.FilterArrayNew(ofKind);
            var shown = ofKind.Where(IsAccepted).ToList();
            // Docflows are matched by Id. For example, a docflow that moves out of the selected
            // leaf's status lands in left, one that moves into it lands in came, and the rest
            // still shown land in stayed.
            var left = wereShown.Where(dc => !shown.Any(now => now.Id == dc.Id)).ToList();
            var came = shown.Where(dc => !wereShown.Any(before => before.Id == dc.Id)).ToList();
            var stayed = shown.Except(came).ToList();
            // Removals go out before additions, and additions before changes. Each is fired only
            // when it is not empty.
            if (left.Count > 0)
                FireDCsRemoved(left);
            if (came.Count > 0)
                FireAdded(came);
            if (stayed.Count > 0)
                FireChanged(stayed, dcChangeInfo);
        }

        protected override void OnParentDataProviderDCsRemoved(IList<IDCViewDescriptor> dcs)
        {
            var ofKind = OfKind(dcs);
            // Taken before the filters' Remove calls, while the selected filter still contains
            // these docflows.
            var wereShown = ofKind.Where(dc => selectedFilter.Contains(dc)).ToList();
            foreach (var filter in filters)
                filter.Remove(ofKind);
            if (wereShown.Count > 0)
                FireDCsRemoved(wereShown);
        }

        private IDCViewDescriptor[] OfKind(IEnumerable<IDCViewDescriptor> dcs)
        {
            return dcs.Where(dc => dc.DCType == presentation.DCType).ToArray();
        }

        private readonly IDCPresentation presentation;
        private readonly IFilter[] filters;
        private IFilter selectedFilter;
    }
}
