/*
 * Action that exports every document of the selected circulations again, visible only when the
 * licence includes automatic export. The core maps the selected descriptors to DC objects, and
 * each of their documents goes to IDocumentExporter. DoneWatcher counts finished circulations and,
 * after the last one, shows a completion message through the synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoExport;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class ExportAutoProcessingDCAction : MainFormAction
    {
        public ExportAutoProcessingDCAction(ReportSenderCore reportSenderCore,
            DCListDataProvider dcListDataProvider,
            [NotNull] IDocumentExporter documentExporter, [NotNull] ISynchronizationContext synchronizationContext,
            [NotNull] ILicenceInfo licenceInfo, IEmbargoDetector embargoDetector)
            : base("Выгрузить документы", "Повторная выгрузка документов", false, embargoDetector)
        {
            // Only these two dependencies are checked for null here; the others are stored as
            // given.
            if (dcListDataProvider == null)
                throw new ArgumentNullException("dcListDataProvider");
            if (synchronizationContext == null)
                throw new ArgumentNullException("synchronizationContext");
            this.reportSenderCore = reportSenderCore;
            this.dcListDataProvider = dcListDataProvider;
            this.documentExporter = documentExporter;
            this.synchronizationContext = synchronizationContext;
            this.licenceInfo = licenceInfo;
        }

        protected override void ExecuteInternal()
        {
            IList<IDCViewDescriptor> dcs = dcListDataProvider.GetDCDescriptors();

            // Example: two circulations with three and one documents lead to four Export calls and
            // two OnDone calls, and the message appears after the second.
            IList<DC> dCs = reportSenderCore.FindDCs(dcs);
            // DoneWatcher starts from the number of circulations found, so with none found no
            // message is shown.
            var doneWatcher = new DoneWatcher(dCs.Count, synchronizationContext);
            foreach (DC dc in dCs)
            {
                foreach (IDocument document in dc.GetDocuments())
                {
                    documentExporter.Export(document);
                }
                doneWatcher.OnDone();
            }
        }

        /// <summary>
        /// The licence's feature set is checked each time visibility is queried.
        /// </summary>
        protected override bool IsVisible()
        {
            return licenceInfo.LicencedFeatures.Contains(LicencedFeature.AutoExport);
        }

        /// <summary>
        /// Countdown of outstanding circulations. Reaching zero triggers the completion message.
        /// </summary>
        private class DoneWatcher
        {
            public DoneWatcher(int taskCount, [NotNull] ISynchronizationContext synchronizationContext)
            {
                if (synchronizationContext == null)
                    throw new ArgumentNullException("synchronizationContext");
                this.taskCount = taskCount;
                this.synchronizationContext = synchronizationContext;
            }

            public void OnDone()
            {
                // Interlocked decrement lets the count drop safely if OnDone is called from more
                // than one thread.
                Interlocked.Decrement(ref taskCount);
                if (taskCount == 0)
                    synchronizationContext.Send(ShowMessage);
            }

            private static void ShowMessage()
            {
                MessageBox.Show(null, "Выгрузка документов завершена.", "Выгрузка документов", MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
            }

            private int taskCount;
            [NotNull] private readonly ISynchronizationContext synchronizationContext;
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly DCListDataProvider dcListDataProvider;
        private readonly IDocumentExporter documentExporter;
        [NotNull] private readonly ILicenceInfo licenceInfo;
        [NotNull] private readonly ISynchronizationContext synchronizationContext;
    }
}
