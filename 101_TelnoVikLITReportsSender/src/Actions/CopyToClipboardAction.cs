/*
 * A toolbar action on the main form that copies the document list table to the clipboard. It hands
 * the work to the DCListView it was built with and passes no DC types, so it applies to every
 * panel type.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    /// <summary>
    /// Holds no state of its own beyond the view it acts on.
    /// </summary>
    internal class CopyToClipboardAction : MainFormAction
    {
        public CopyToClipboardAction([NotNull] DCListView dcListView, IEmbargoDetector embargoDetector)
            : base("Копировать информацию", "Копирование таблицы в буфер обмена", false, embargoDetector)
        {
            this.dcListView = dcListView;
        }

        protected override void ExecuteInternal()
        {
            dcListView.CopyToClipboard();
        }

        private readonly DCListView dcListView;
    }
}
