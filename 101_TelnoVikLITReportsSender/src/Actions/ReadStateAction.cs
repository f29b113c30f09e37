/*
 * Changes the read state of the items supplied by the list data provider to the value fixed at
 * construction, and adapts its availability and caption to the current selection.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class ReadStateAction : MainFormAction
    {
        #region .ctor

        public ReadStateAction(ReportSenderCore reportSenderCore, DCListDataProvider dcListDataProvider, bool toRead, IEmbargoDetector embargoDetector)
            : base("", "Изменение прочитанности", false, embargoDetector)
        {
            this.reportSenderCore = reportSenderCore;
            this.dcListDataProvider = dcListDataProvider;
            this.toRead = toRead;
        }

        #endregion

        #region Overrides of DCMainFormActionBase

        protected override void ExecuteInternal()
        {
            reportSenderCore.ChangeReadState(toRead, dcListDataProvider.GetDCDescriptors());
        }

        #endregion

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            // With zero items the action is disabled. With one item it is enabled only when that
            // item's state differs from the target; two or more items always enable it, whatever
            // their states.
            return dcs.Count > 1 || (dcs.Count == 1 && dcs[0].IsRead != toRead);
        }

        protected override string GetText(IList<IDCViewDescriptor> dcs)
        {
            var action = !toRead ? "не" : string.Empty;
            // The adjective ending switches to the plural form when more than one item is
            // selected.
            var variant = dcs.Count > 1 ? "ые" : "ый";
            return "Пометить как " + action + "прочитанн" + variant;
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly DCListDataProvider dcListDataProvider;
        private readonly bool toRead;
    }
}
