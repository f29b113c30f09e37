/*
 * Base class for main-form actions that open a dialog. It always passes false as the base's
 * boolean argument and keeps the owner form, so subclasses can show their dialogs over it.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public abstract class DialogMainFormAction : MainFormAction
    {
        protected DialogMainFormAction(Form parentForm, string text, string toolTip, IEmbargoDetector embargoDetector, [CanBeNull] params DCType[] dcTypes)
            : base(text, toolTip, false, embargoDetector, dcTypes)
        {
            ParentForm = parentForm;
        }

        protected Form ParentForm { get; private set; }
    }
}
