using System;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Gui;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Views.DCList
{
    /// <summary>
    /// The list of docflows of the main window: a row a docflow, with its status icon and the columns of its kind's
    /// presentation as the view settings have them (the user's order, widths and sort), unread docflows in bold.
    /// </summary>
    public class DCListView : ListViewExtendedVirtual<Guid, IDCViewDescriptor>
    {
        public DCListView()
            : base(dc => dc.Id)
        {
            ShowImageColumn = true;
            FullRowSelect = true;
            View = View.Details;
            SmallImageList = new ImageList {ImageSize = new System.Drawing.Size(16, 16), ColorDepth = ColorDepth.Depth32Bit};
            RetrieveVirtualItem += OnRetrieveVirtualItem;
            ColumnsSettingsChanged += (columns, onlyWidths) => viewSettingsProvider?.Save();
        }

        /// <summary>The provider of what the list shows; made by <see cref="InitDataProvider"/>.</summary>
        internal DCListDataProvider DataProvider { get; private set; }

        [CanBeNull]
        public IDCPresentation Presentation { get; private set; }

        internal DCListDataProvider InitDataProvider([NotNull] ISynchronizationContext uiContext)
        {
            DataProvider = new DCListDataProvider(this, uiContext);
            // The rows are the provider's docflows: it maps the selected rows through them.
            InitItemsModel(DataProvider.DCs);
            SelectionChanged += DataProvider.FireFocusedChanged;
            return DataProvider;
        }

        public void Initialize([NotNull] ViewSettingsProvider settingsProvider)
        {
            viewSettingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            new ListViewToolTipHelper(this, null, GetToolTipText);
        }

        /// <summary>Shows the columns of the kind of docflow as its view settings have them; the rows go.</summary>
        public void SetPresentation([NotNull] IDCPresentation presentation)
        {
            if (Presentation == presentation)
                return;
            if (Presentation != null)
                SaveUISettings();
            Presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            ColumnsProvider = presentation.DCListPresentation;
            if (drawer == null)
                drawer = new ListViewCustomDrawer<IDCViewDescriptor>(this);
            RebuildColumns(viewSettingsProvider.Settings.GetColumns(presentation.Name), true);
            DataProvider.Presentation = presentation;
        }

        /// <summary>Marks in the cells the words the list is narrowed by (none for null).</summary>
        public void HighlightSearchStrings([CanBeNull] string[] searchStrings)
        {
            if (drawer == null)
                return;
            drawer.SearchHighlightStrings = searchStrings;
            Invalidate();
        }

        public void ChangeColumns()
        {
            ClickColumnSettingsMenuItem();
        }

        /// <summary>The selected rows as text, a line a row, the columns tab-separated under a line of headers.</summary>
        public void CopyToClipboard()
        {
            CopySelectedToClipboard(new StatusItemInfo());
        }

        /// <summary>Keeps the widths of the columns shown in the view settings.</summary>
        public void SaveUISettings()
        {
            if (ColumnsSettingsList == null || viewSettingsProvider == null)
                return;
            SaveUIColumnHeaders();
            viewSettingsProvider.Save();
        }

        private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs args)
        {
            var dc = ItemsModel[args.ItemIndex];
            var item = new ListViewItem(string.Empty) {Tag = dc, ImageIndex = GetImageIndex(dc)};
            if (!dc.IsRead)
                item.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
            foreach (ColumnHeader header in Columns)
            {
                if (header.Index == 0)
                    continue;
                var name = header.Tag as string;
                var text = name != null && ColumnsProvider.Columns.TryGetValue(name, out var column) ? column.GetText(dc) : string.Empty;
                item.SubItems.Add(text);
            }
            args.Item = item;
        }

        private int GetImageIndex(IDCViewDescriptor dc)
        {
            var key = dc.DCType + "/" + dc.DCUIStatus.Code;
            if (!SmallImageList.Images.ContainsKey(key))
                SmallImageList.Images.Add(key, Presentation.DCListPresentation.GetImage(dc.DCUIStatus));
            return SmallImageList.Images.IndexOfKey(key);
        }

        private string GetToolTipText(ListViewItem item, ColumnHeader column)
        {
            if (!(item.Tag is IDCViewDescriptor dc) || column == null || Presentation == null || !Presentation.DCListPresentation.Accept(dc))
                return string.Empty;
            return column.Index == 0 ? dc.DCUIStatus.UserText : Presentation.DCListPresentation.GetToolTipText(dc, column);
        }

        /// <summary>The status column of the copied text.</summary>
        private class StatusItemInfo : ListViewItemInfo
        {
            public StatusItemInfo()
                : base("Статус")
            {
            }

            public override string GetInfo(ListViewItem listViewItem)
            {
                return listViewItem.Tag is IDCViewDescriptor dc ? dc.DCUIStatus.UserText : string.Empty;
            }
        }

        private ViewSettingsProvider viewSettingsProvider;
        private ListViewCustomDrawer<IDCViewDescriptor> drawer;
    }
}
