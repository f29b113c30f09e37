/*
 * Prints the selected circulations in bulk through the injected printer, with the main form as
 * owner. A selection of more than 50 needs confirmation first. The descriptors are then resolved
 * through the core and put back in selection order before printing.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Print;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class PrintDocumentsAction : MainFormAction
    {
        public PrintDocumentsAction(MainForm mainForm, ReportSenderCore reportSenderCore, DCListDataProvider dataProvider, IEmbargoDetector embargoDetector, IDocumentsPrinter documentsPrinter)
            : base("Напечатать документы",
                   "Напечатать документы",
                   "Массовая печать выделенных документов",
                   false,
                   embargoDetector,
                   null)
        {
            this.mainForm = mainForm;
            this.reportSenderCore = reportSenderCore;
            this.dataProvider = dataProvider;
            this.documentsPrinter = documentsPrinter;
        }

        protected override void ExecuteInternal()
        {
            var dcDescriptors = dataProvider.GetDCDescriptors();
            // The prompt appears only above 50 items: 50 selected prints at once, while 51 asks
            // first, and any answer other than OK aborts.
            if(dcDescriptors.Count > 50 && DialogResult.OK != MessageBox.Show("Подготовка большого количества документов к печати занимает некоторое время.", "Печать документов", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation))
                return;

            var dcs = reportSenderCore.FindDCs(dcDescriptors);
            // The dictionary is keyed by Id, so duplicate Ids among the resolved circulations
            // throw here.
            var dcsDictionary = dcs.ToDictionary(dc => dc.Id);
            // Building the list from the descriptors keeps the user's selection order. A
            // descriptor whose Id was not resolved makes the indexer throw KeyNotFoundException.
            var dcsForPrint = dcDescriptors.Select(descriptor => dcsDictionary[descriptor.Id]).Cast<IDC>().ToList();
            documentsPrinter.Print(mainForm, dcsForPrint);
        }

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            // Any non-empty selection enables printing.
            return dcs.Count > 0;
        }

        private readonly MainForm mainForm;
        private readonly ReportSenderCore reportSenderCore;
        private readonly DCListDataProvider dataProvider;
        private readonly IDocumentsPrinter documentsPrinter;
    }
}
