/*
 * Edit action for one circulation type that would open a web-editor export form for the first
 * selected circulation. Its own IsEnabled always returns false, and the tooltip always says that
 * report editing is no longer supported, so no selection makes it enabled. Both UpdateState
 * overrides further AND the enabled state with a per-type check. ExecuteInternal resolves the
 * first selected descriptor through the core and shows the created form modally over the main
 * form, disposing the form afterwards.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui.KELiteWebEditor;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class EditDCAction : MainFormAction
    {
        internal EditDCAction([NotNull] IEmbargoDetector embargoDetector, DCType dcType, [NotNull] DCListDataProvider dataProvider, [NotNull] ReportSenderCore reportSenderCore, [NotNull] IKELiteWebEditorExportFormFactory exportFormFactory,
                             [NotNull] MainForm mainForm, [NotNull] IKELiteWebEditingPossibilityDetector possibilityDetector)
            : base("Редактировать",
                   "Редактировать",
                   "Редактировать",
                   true,
                   embargoDetector,
                   dcType)
        {
            this.dcType = dcType;
            // Each of these five dependencies is null-checked here, so a missing one fails at
            // construction rather than at execution.
            this.dataProvider = dataProvider ?? throw new ArgumentNullException("dataProvider");
            this.reportSenderCore = reportSenderCore ?? throw new ArgumentNullException("reportSenderCore");
            this.exportFormFactory = exportFormFactory ?? throw new ArgumentNullException("exportFormFactory");
            this.mainForm = mainForm ?? throw new ArgumentNullException("mainForm");
            this.possibilityDetector = possibilityDetector ?? throw new ArgumentNullException("possibilityDetector");
        }

        public override int ImageIndex => 14;

        public override void UpdateState(DCType panelDCType, IList<IDCViewDescriptor> descriptors)
        {
            base.UpdateState(panelDCType, descriptors);
            // The type check is ANDed onto the base result, so it can only disable the action and
            // never turns a disabled action on.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            // The parameterless refresh applies the same narrowing, so both update paths include
            // the type check.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        protected override void ExecuteInternal()
        {
            var dcDescriptors = dataProvider.GetDCDescriptors();
            // Only the first descriptor is used, and an empty list would make this indexer throw.
            // A null result means the circulation could not be resolved, and no form is shown.
            var dc = reportSenderCore.FindDC(dcDescriptors[0]);
            if(dc == null)
                return;
            // The using block disposes the form once the modal dialog closes.
            using(var form = exportFormFactory.Create(dc))
                form.ShowDialog(mainForm);
        }

        protected override string GetToolTipText(IList<IDCViewDescriptor> descriptors)
        {
            // The text ignores the selection, so the tooltip is the same in every state.
            return "Функциональность редактирования отчётов больше не поддерживается в КЭ Лайт";
        }

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            return false;
        }

        private readonly DCType dcType;
        private readonly DCListDataProvider dataProvider;
        private readonly ReportSenderCore reportSenderCore;
        private readonly IKELiteWebEditorExportFormFactory exportFormFactory;
        private readonly MainForm mainForm;
        private readonly IKELiteWebEditingPossibilityDetector possibilityDetector;
    }
}
