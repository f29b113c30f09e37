/*
 * Opens the dialog listing documents that failed to load, through the controller given at
 * construction. The form passed to the base constructor comes back as ParentForm and owns the
 * dialog.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.BadDCs;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class ShowBadDCInfosDialogAction : DialogMainFormAction
    {
        #region Constructors

        public ShowBadDCInfosDialogAction(Form parentForm, BadDCInfosController badDCInfosController, IEmbargoDetector embargoDetector)
            : base(parentForm, "Незагруженные документы", "Просмотр незагруженных документов с описанием ошибки и возможностью их повторного принятия", embargoDetector)
        {
            this.badDCInfosController = badDCInfosController;
        }

        #endregion

        protected override void ExecuteInternal()
        {
            badDCInfosController.ShowDialog(ParentForm);
        }

        private readonly BadDCInfosController badDCInfosController;
    }
}
