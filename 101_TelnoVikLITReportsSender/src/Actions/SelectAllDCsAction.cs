/*
 * Selects every entry of the list view passed in at construction; the action holds only that view
 * and calls its SelectAll on each execution.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class SelectAllDCsAction : MainFormAction
    {
        #region .ctor

        public SelectAllDCsAction(DCListView dcListView, IEmbargoDetector embargoDetector)
            : base("Выделить все", "Выделить все", "Выделение всех элементов списка", false, embargoDetector, null)
        {
            this.dcListView = dcListView;
        }

        #endregion

        #region Overrides of DCMainFormActionBase

        protected override void ExecuteInternal()
        {
            dcListView.SelectAll();
        }

        #endregion

        private readonly DCListView dcListView;
    }
}
