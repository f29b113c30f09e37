/*
 * Sends requests to prepare printed forms for the selected documents of one circulation type. The
 * action is enabled only when the selection is non-empty and every item in it can be printed, and
 * UpdateState then narrows that by a per-type check. When the type is disabled, the tooltip is
 * replaced by the checker's message. Execution resolves the selected descriptors through the core
 * and passes them as IDC, together with the type and a false flag, to RequestPrintedForms.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class RequestPrintedFormsAction : MainFormAction
    {
        public RequestPrintedFormsAction(ReportSenderCore reportSenderCore, DCListDataProvider dataProvider, DCType dcType, IEmbargoDetector embargoDetector)
            : base("Подготовить печатную форму",
                   "Подготовить печатную форму",
                   "Отправка запросов на подготовку печатных форм для выделенных документов",
                   true,
                   embargoDetector,
                   dcType)
        {
            this.reportSenderCore = reportSenderCore;
            this.dataProvider = dataProvider;
            this.dcType = dcType;
        }

        public override void UpdateState(DCType panelDCType, IList<IDCViewDescriptor> descriptors)
        {
            base.UpdateState(panelDCType, descriptors);
            // The check is ANDed, so the per-type rule can only disable the action; both
            // UpdateState overloads apply it.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        protected override string GetToolTipText(IList<IDCViewDescriptor> descriptors)
        {
            // A null from the checker means the type is enabled, and the base tooltip is used.
            return DcActionsChecker.GetToolTipTextIfDcTypeDisabled(dcType) ?? base.GetToolTipText(descriptors);
        }

        protected override void ExecuteInternal()
        {
            var descriptors = dataProvider.GetDCDescriptors();
            var dcs = reportSenderCore.FindDCs(descriptors);
            reportSenderCore.RequestPrintedForms(dcType, dcs.Cast<IDC>().ToList(), false);
        }

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            // All returns true on an empty list, so the Count check is what keeps an empty
            // selection disabled.
            return dcs.Count > 0 && dcs.All(dc => dc.CanPrint);
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly DCListDataProvider dataProvider;
        private readonly DCType dcType;
    }
}
