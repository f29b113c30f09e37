/*
 * Sends the documents selected in the list for one DC type. SendActionBase gathers the selected
 * descriptors, resolves them to documents, makes them the active selection and hands them to
 * ReportSenderCore.Send. A flag chosen by the subclass decides whether documents with check errors
 * may go. The action is enabled only when every selected document passes the matching send check
 * and DcActionsChecker allows the DC type.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    /// <summary>
    /// ignoreCheckErrors is fixed per subclass and drives both enabling (CanSend) and the last
    /// argument to Send.
    /// </summary>
    internal abstract class SendActionBase : MainFormAction
    {
        public override int ImageIndex => 4;

        protected SendActionBase([NotNull] string text, [NotNull] string shortText, [NotNull] string toolTip, [NotNull] ReportSenderCore reportSenderCore,
                                 [NotNull] DCListDataProvider dataProvider, [NotNull] LeftPanelPagesSwitcher leftPanelPagesSwitcher, DCType dcType, bool ignoreCheckErrors,
                                 [NotNull] IEmbargoDetector embargoDetector)
            : base(text, shortText, toolTip, true, embargoDetector, dcType)
        {
            this.reportSenderCore = reportSenderCore;
            this.dataProvider = dataProvider;
            this.leftPanelPagesSwitcher = leftPanelPagesSwitcher;
            this.dcType = dcType;
            this.ignoreCheckErrors = ignoreCheckErrors;
        }

        public override void UpdateState(DCType panelDCType, IList<IDCViewDescriptor> descriptors)
        {
            base.UpdateState(panelDCType, descriptors);
            // Adds the DcActionsChecker gate on top of the base result.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        protected override string GetToolTipText(IList<IDCViewDescriptor> descriptors)
        {
            return DcActionsChecker.GetToolTipTextIfDcTypeDisabled(dcType) ?? base.GetToolTipText(descriptors);
        }

        protected override void ExecuteInternal()
        {
            // Descriptors are read once and used both to find the documents and to update the
            // active selection, so both steps see the same set.
            var dcDescriptors = dataProvider.GetDCDescriptors();
            var dcs = reportSenderCore.FindDCs(dcDescriptors).ToArray();
            // The selection is switched before sending, so the panel and filters already show
            // these documents while the send runs.
            leftPanelPagesSwitcher.SelectActiveDCs(dcDescriptors);
            // The third argument is false here, while the send-and-receive action passes true.
            reportSenderCore.Send(dcType, dcs, false, ignoreCheckErrors);
        }

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            // For example, two selected documents where one has CanSend false give a disabled
            // action; an empty selection is also disabled.
            return IsEnabled(dcs, CanSend);
        }

        [Pure]
        private bool CanSend(IDCViewDescriptor dc)
        {
            // Without ignoreCheckErrors only CanSend counts; with it, CanSendWithErrors decides.
            return !ignoreCheckErrors ? dc.CanSend : dc.CanSendWithErrors;
        }

        private readonly LeftPanelPagesSwitcher leftPanelPagesSwitcher;
        private readonly bool ignoreCheckErrors;
        private readonly ReportSenderCore reportSenderCore;
        private readonly DCListDataProvider dataProvider;
        private readonly DCType dcType;
    }

    /// <summary>
    /// The plain send action: ignoreCheckErrors is false, so only documents whose CanSend is true
    /// enable it.
    /// </summary>
    internal class SendAction : SendActionBase
    {
        public SendAction([NotNull] ReportSenderCore reportSenderCore, [NotNull] DCListDataProvider dataProvider, [NotNull] LeftPanelPagesSwitcher leftPanelPagesSwitcher, DCType dcType, IEmbargoDetector embargoDetector)
            : base("Отправить", "Отправить", "Отправка выделенных документов", reportSenderCore, dataProvider, leftPanelPagesSwitcher, dcType, false, embargoDetector)
        {
        }
    }
}
