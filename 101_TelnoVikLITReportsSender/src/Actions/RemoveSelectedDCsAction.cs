/*
 * Deletes the selected items in the list: the report sender core resolves the descriptors from the
 * data provider to item objects, then removes those objects.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class RemoveSelectedDCsAction : MainFormAction
    {
        #region .ctor

        public RemoveSelectedDCsAction(ReportSenderCore reportSenderCore, DCListDataProvider dataProvider, IEmbargoDetector embargoDetector)
            : base("Удалить", "Удалить", "Удаление выделенных элементов", false, embargoDetector, null)
        {
            this.reportSenderCore = reportSenderCore;
            this.dataProvider = dataProvider;
        }

        #endregion

        #region Overrides of DCMainFormActionBase

        protected override void ExecuteInternal()
        {
            var dcDescriptors = dataProvider.GetDCDescriptors();
            // ToArray runs the lookup to completion before Remove is called, so Remove gets a
            // fixed array rather than a deferred query.
            var dcObjects = reportSenderCore.FindDCs(dcDescriptors).ToArray();
            reportSenderCore.Remove(dcObjects);
        }

        #endregion

        protected override bool IsEnabled(IList<IDCViewDescriptor> dcs)
        {
            // Availability is decided by the base overload, using each item's CanRemove flag.
            return IsEnabled(dcs, dc => dc.CanRemove);
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly DCListDataProvider dataProvider;
    }
}
