/*
 * Shows the status tree of one kind of docflow. The tree is built from the presentation's filter
 * descriptions, plus a top-level archive node when archiving is enabled. The view owns a
 * StatusFilterDataProvider, fed with every filter in the tree and every unread filter. Selecting a
 * node selects its filter in the provider. The provider's FilterSelected is raised again from this
 * view, so a selection made by the provider, such as MatchFilter falling back to the root, reaches
 * this view's listeners. Init ties each node's caption to its filter's Changed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    /// <summary>
    /// The status tree of one kind of docflow in the left panel: a node a filter of the kind's presentation (with the
    /// number of unread docflows in its caption), and the archive node when the kind is archived. Selecting a node
    /// shows its docflows.
    /// </summary>
    public class StatusFilterView : UserControl, IDataProviderControl
    {
        public StatusFilterView([NotNull] IDCPresentation presentation, [NotNull] ISynchronizationContext uiContext, [CanBeNull] ContextMenu contextMenu)
        {
            Presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            var statusFilters = presentation.StatusFilterViewPresentation;
            var descriptions = statusFilters.GetFilterDescriptions().ToList();
            if (presentation.ArchivationEnabled)
            {
                ArchiveFilter = new ArchiveFilter();
                // The archive node is added last with no parent, so it sits at the top level after
                // the status tree.
                descriptions.Add(new FilterDescription(ArchiveFilter, null));
            }
            // Distinct keeps a filter that is both in the tree and among the unread filters from
            // being passed to the provider twice.
            var filters = descriptions.Select(description => description.Filter).Concat(statusFilters.GetUnreadFilters()).Distinct().ToList();
            statusFilterDataProvider = new StatusFilterDataProvider(presentation, filters, uiContext);
            statusFilterDataProvider.FilterSelected += filter => FilterSelected(filter);

            // HideSelection is off, so the selected node stays highlighted when the tree loses
            // focus.
            treeView = new TreeView {Dock = DockStyle.Fill, HideSelection = false, ImageList = new ImageList(), ContextMenu = contextMenu, BorderStyle = BorderStyle.None};
            // The tree is built before AfterSelect is hooked. Selecting the first node in
            // BuildTree therefore does not reach the provider, which already starts on the root
            // filter.
            BuildTree(descriptions);
            treeView.AfterSelect += (sender, args) =>
                {
                    // Choosing the node that is already selected does not select and rebuild
                    // again.
                    if (args.Node?.Tag is IFilter filter && filter != statusFilterDataProvider.SelectedFilter)
                        statusFilterDataProvider.SelectFilter(filter);
                };
            Controls.Add(treeView);
        }

        public IDCPresentation Presentation { get; }

        [CanBeNull]
        internal ArchiveFilter ArchiveFilter { get; }

        public DCDataProvider DataProvider => statusFilterDataProvider;

        public StatusFilterDataProvider StatusFilterDataProvider => statusFilterDataProvider;

        public event Action<IFilter> FilterSelected = delegate { };

        /// <summary>The captions follow the filters' changes on the UI context.</summary>
        public void Init(ISynchronizationContext synchronizationContext)
        {
            foreach (var node in nodes)
            {
                var treeNode = node.Value;
                // Each handler captures its own tree node. The caption is updated through Post on
                // the given context. Each call to Init adds another set of handlers.
                node.Key.Changed += filter => synchronizationContext.Post(new MethodInvoker(() => treeNode.Text = filter.GetTitle()));
            }
        }

        /// <summary>Shows in the archive node how many docflows of the kind are archived.</summary>
        public void SetArchivedCount(long count)
        {
            if (ArchiveFilter == null)
                return;
            ArchiveFilter.SetCount(count);
            // The archive node exists, because the constructor added it to the descriptions when
            // it created ArchiveFilter. A count of 42 shows the title followed by " (42)".
            nodes[ArchiveFilter].Text = ArchiveFilter.GetTitle() + " (" + count + ")";
        }

        private void BuildTree(IEnumerable<FilterDescription> descriptions)
        {
            foreach (var description in descriptions)
            {
                var filter = description.Filter;
                // The filter's Name is the image key, so filters with the same name share the
                // first image added under it.
                var imageKey = filter.Name;
                if (filter.ImageAccessor != null && !treeView.ImageList.Images.ContainsKey(imageKey))
                    treeView.ImageList.Images.Add(imageKey, filter.ImageAccessor.Small);
                var node = new TreeNode(filter.GetTitle()) {Tag = filter, ImageKey = imageKey, SelectedImageKey = imageKey};
                // The lookup needs every parent to come before its children in the descriptions;
                // otherwise the dictionary throws.
                var parent = description.Parent == null ? null : nodes[description.Parent];
                (parent == null ? treeView.Nodes : parent.Nodes).Add(node);
                nodes[filter] = node;
            }
            treeView.ExpandAll();
            // The first top-level node is selected, normally the root of the status tree.
            if (treeView.Nodes.Count > 0)
                treeView.SelectedNode = treeView.Nodes[0];
        }

        private readonly StatusFilterDataProvider statusFilterDataProvider;
        private readonly TreeView treeView;
        private readonly Dictionary<IFilter, TreeNode> nodes = new Dictionary<IFilter, TreeNode>();
    }
}
