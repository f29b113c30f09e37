/*
 * Marks every item of the left panel's current list as read or unread in one step, depending on
 * the flag given at construction. On execution it reads the item descriptors from the panel and
 * hands them, with the flag, to the report sender core.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class ChangeReadStateForAllAction : MainFormAction
    {
        #region .ctor

        public ChangeReadStateForAllAction(ReportSenderCore reportSenderCore, LeftPanelControl leftPanelControl, bool markAsRead, IEmbargoDetector embargoDetector)
            : base(FormatCaption(markAsRead), FormatCaption(markAsRead), false, embargoDetector)
        {
            this.reportSenderCore = reportSenderCore;
            this.leftPanelControl = leftPanelControl;
            this.markAsRead = markAsRead;
        }

        #endregion

        #region Overrides of DCMainFormActionBase

        /// <summary>
        /// The data provider is looked up on each run rather than stored, so the action works on
        /// whichever list the panel shows at that moment.
        /// </summary>
        protected override void ExecuteInternal()
        {
            var dcDescriptors = leftPanelControl.CurrentDataProvider.GetDCDescriptors();
            reportSenderCore.ChangeReadState(markAsRead, dcDescriptors);
        }

        #endregion

        #region Non-Public Methods

        private static string FormatCaption(bool markAsRead)
        {
            return "Пометить все как " + (markAsRead ? string.Empty : "не") + "прочитанные";
        }

        #endregion

        private readonly ReportSenderCore reportSenderCore;
        private readonly LeftPanelControl leftPanelControl;
        private readonly bool markAsRead;
    }
}
