/*
 * Puts a SearchPanel into the outlook bar under the caption "Поиск", with its document type taken
 * from the panel.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using static TelnoVik.LIT.ReportsSender.Gui.OutlookPanelControl;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    /// <summary>
    /// Панель "Поиск"
    /// </summary>
    public class SearchOutlookPanel : OutlookPanel
    {
        public SearchOutlookPanel([NotNull] SearchPanel searchPanel)
            : base(searchPanel.DCType, "Поиск", searchPanel)
        {
            this.searchPanel = searchPanel;
        }

        /// <summary>
        /// Тип документа
        /// </summary>
        [NotNull]
        public override DCType DCType
        {
            // DCType is read from the panel on every call, not kept from construction, so it
            // follows any later change in the panel.
            get { return this.searchPanel.DCType; }
        }

        private readonly SearchPanel searchPanel;
    }
}
