/*
 * A main-form action that exports the listed DCs to a folder. On execute it asks the list data
 * provider for the current view descriptors, resolves them to DCs through the core, and opens the
 * export dialog modally over the main form with a new documents-order factory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;

namespace TelnoVik.LIT.ReportsSender.Actions.ExportDC
{
    internal class ExportDCsAction : MainFormAction
    {
        private readonly Form mainForm;
        private readonly ReportSenderCore reportSenderCore;
        private readonly DCListDataProvider dcListDataProvider;

        public ExportDCsAction(Form mainForm,
                            ReportSenderCore reportSenderCore,
                            DCListDataProvider dcListDataProvider,
                            IEmbargoDetector embargoDetector)
            : base("Экспортировать документы", "Экспортировать",
                   "Экспортирование отчёты и связанные с ними документы в папку.",
                   false, embargoDetector)
        {
            this.mainForm = mainForm;
            this.reportSenderCore = reportSenderCore;
            this.dcListDataProvider = dcListDataProvider;
        }

        protected override void ExecuteInternal()
        {
            var dcDescriptors = dcListDataProvider.GetDCDescriptors();
            // ToArray evaluates the lookup once, so the dialog gets a fixed array rather than a
            // lazy query.
            var dcs = reportSenderCore.FindDCs(dcDescriptors).ToArray();
            var orderFactory = new DCDocumentsOrderFactory();
            new ExportDCDialog(orderFactory, dcs).ShowDialog(mainForm);
        }

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            // The action is enabled only when at least one descriptor is passed in; an empty list
            // disables it.
            return dcs.Count > 0;
        }
    }
}
