/*
 * Picks the document order that matches a circulation's type. Most orders are built once per
 * factory, and that same instance goes to every caller. Only the FSS order is built on each call,
 * because its stage 2 depends on the circulation's status.
 */
using System;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public class DCDocumentsOrderFactory : IDCDocumentsOrderFactory
    {
        public DCDocumentsOrder Create(IDC dc)
        {
            if(dc == null)
            {
                throw new ArgumentNullException("dc");
            }

            switch(dc.DCType)
            {
            case DCType.FNS:
                // FNS circulations are split by interface: those that implement IMNSReportDC get
                // the MNS order, and all others get the 534 order.
                return dc is IMNSReportDC ? mnsOrder : fns534Order;
            case DCType.FNS_ION:
                return fnsIonOrder;
            case DCType.FSS:
                // The as-cast yields null when the circulation does not implement IFssDC. The FSS
                // order accepts null and then leaves stage 2 empty.
                return new FssDCDocumentsOrder(dc as IFssDC);
            case DCType.Letter:
                return letterOrder;
            case DCType.PFR:
                return pfrOrder;
            case DCType.StatReport:
                return statOrder;
            case DCType.FNS534_3:
                return fns534SubmissionOrder;
            case DCType.SFR:
                return sfrOrder;
            default:
                // Any type not listed here throws rather than falling back to some default order,
                // including enum values added later.
                throw new ArgumentOutOfRangeException("dc", dc.DCType, "Неизвестный тип ДО-та.");
            }
        }

        /// <summary>
        /// These are shared by every Create call on this factory. For the one-stage orders,
        /// GetDocuments returns these stored lists directly.
        /// </summary>
        private readonly DCDocumentsOrder mnsOrder = new MNSReportDCDocumentsOrder();
        private readonly DCDocumentsOrder fns534Order = new Fns534DCDocumentsOrder();
        private readonly DCDocumentsOrder fnsIonOrder = new FnsIonDCDocumentsOrder();
        private readonly DCDocumentsOrder fns534SubmissionOrder = new Fns534SubmissionDCDocumentsOrder();
        private readonly DCDocumentsOrder letterOrder = new LetterDCDocumentsOrder();
        private readonly DCDocumentsOrder pfrOrder = new PfrDCDocumentsOrder();
        private readonly DCDocumentsOrder statOrder = new StatReportDCDocumentsOrder();
        private readonly DCDocumentsOrder sfrOrder = new SfrDCDocumentsOrder();
    }
}
