/*
 * A toolbar action on the main form that opens column setup for the document list. It delegates to
 * DCListView.ChangeColumns and passes no DC types, so it applies to every panel type.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class EditColumnsAction : MainFormAction
    {
        public EditColumnsAction([NotNull] DCListView dcListView, IEmbargoDetector embargoDetector)
            : base("Столбцы", "Настройка столбцов рабочей области", false, embargoDetector)
        {
            this.dcListView = dcListView;
        }

        protected override void ExecuteInternal()
        {
            // What changes and how it is saved are decided entirely inside the view.
            dcListView.ChangeColumns();
        }

        private readonly DCListView dcListView;
    }
}
