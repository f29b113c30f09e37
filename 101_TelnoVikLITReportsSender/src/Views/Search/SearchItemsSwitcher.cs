/*
 * Ties each document type to a search panel and its own SearchDataProvider, and shows the panel
 * for a chosen type. SearchItem builds the provider from the same arguments.
 * SearchItemsSwitcher.Switch looks up the item by its presentation's DCType, shows that panel,
 * hides all the others and activates the one shown.
 */
using System.Linq;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    internal class SearchItem
    {
        public SearchItem([JetBrains.Annotations.NotNull] TelnoVik.LIT.KELite.Tools.ISynchronizationContext uiContext, TelnoVik.LIT.ReportsSender.Presentation.IDCPresentation presentation, TelnoVik.LIT.ReportsSender.Settings.CommonSettings.IReportsSenderSettingsProvider reportsSenderSettingsProvider, TelnoVik.LIT.KELite.Core.Service.Container.ISessionContainerFactory sessionContainerFactory, ISearchPanel panel)
        {
            // The provider uses the presentation given here; assigning Presentation later changes
            // what Switch matches on, but not the provider.
            Provider = new SearchDataProvider(uiContext, presentation, reportsSenderSettingsProvider, sessionContainerFactory);
            Presentation = presentation;
            Panel = panel;
        }

        public TelnoVik.LIT.ReportsSender.Presentation.IDCPresentation Presentation { get; set; }

        public SearchDataProvider Provider { get; private set; }

        public ISearchPanel Panel { get; private set; }
    }

    internal class SearchItemsSwitcher
    {
        private readonly System.Collections.Generic.List<SearchItem> items;

        public SearchItemsSwitcher(System.Collections.Generic.List<SearchItem> items)
        {
            this.items = items;
        }

        public void Switch(TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.DCType dcType)
        {
            // Only the first item with a matching DCType is used.
            SearchItem targetSearchItem = items.Find(item => item.Presentation.DCType == dcType);

            // For an unknown type the panels keep whatever visibility they already had.
            if (targetSearchItem != null)
            {
                targetSearchItem.Panel.UserControl.Visible = true;
                foreach (SearchItem item in items.Where(item => item != targetSearchItem)) 
                    item.Panel.UserControl.Visible = false;
                // The panel is activated only after it is visible and the other panels are hidden.
                targetSearchItem.Panel.Activate();
            }
        }
    }
}
