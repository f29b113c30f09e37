/*
 * Provides a main-form action that lets the user pick report files and passes them to a files
 * processor, which adds them as documents of one fixed type. The base action decides the enabled
 * state and the tooltip, and DcActionsChecker can then narrow them for that type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBHelpers;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Files;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.Core.Tools;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Actions.Checks;
using TelnoVik.LIT.ReportsSender.AddReports;
using TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class AddDCsAction : MainFormAction
    {
        /// <summary>
        /// The single dcType goes to the base as its type list. A null form or processor throws
        /// here, at construction, not when the action runs.
        /// </summary>
        internal AddDCsAction(IEmbargoDetector embargoDetector, DCType dcType, [NotNull] MainForm mainForm, [NotNull] DCsAddingFilesProcessor filesProcessor)
            : base("Добавить", "Добавить", "Добавить документы", true, embargoDetector, new[] {dcType})
        {
            this.dcType = dcType;
            this.mainForm = mainForm ?? throw new ArgumentNullException("mainForm");
            this.filesProcessor = filesProcessor ?? throw new ArgumentNullException("filesProcessor");
        }

        public override int ImageIndex => 0;

        public override void UpdateState(DCType panelDCType, IList<IDCViewDescriptor> descriptors)
        {
            base.UpdateState(panelDCType, descriptors);
            // This check can only turn the action off: if work with the type is disabled, the base
            // result is overridden to false.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            // Applies the same check as the descriptor overload, so a parameterless refresh cannot
            // re-enable a disabled type.
            Enabled = Enabled && DcActionsChecker.IsWorkWithDcTypeEnabled(dcType);
        }

        protected override string GetToolTipText(IList<IDCViewDescriptor> descriptors)
        {
            // A non-null disabled-type text takes priority over the base tooltip for the
            // selection.
            return DcActionsChecker.GetToolTipTextIfDcTypeDisabled(dcType) ?? base.GetToolTipText(descriptors);
        }

        protected override void ExecuteInternal()
        {
            var dialog = CreateDialog();
            // Cancelling does nothing. On OK, every selected name goes to the processor in one
            // call.
            if(dialog.ShowDialog(mainForm) == DialogResult.OK)
                filesProcessor.Process(dialog.FileNames);
        }

        private OpenFileDialog CreateDialog()
        {
            // Multiselect allows several files per run. CheckFileExists keeps nonexistent names
            // out of FileNames. The first filter entry shows .xml and .txt files.
            return new OpenFileDialog
                {
                    Title = "Добавление документов",
                    Filter = "Отчеты (*.xml;*.txt)|*.xml;*.txt|Все файлы (*.*)|*.*",
                    Multiselect = true,
                    CheckFileExists = true,
                };
        }

        private readonly DCType dcType;
        private readonly MainForm mainForm;
        private readonly DCsAddingFilesProcessor filesProcessor;
    }
}
