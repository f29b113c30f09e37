/*
 * Data shapes for a payment order: period fields, a total sum, and a list of per-payment entries
 * that each hold KBK, OKTMO and a sum. All values are stored as the strings they were given.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Payments
{
    internal class PaymentOrder
    {
        public PaymentOrder(string period, string date, string year, string periodCode, List<PaymentOrderData> paymentInfos, string sum)
        {
            Period = period;
            Date = date;
            Year = year;
            PeriodCode = periodCode;
            PaymentInfos = paymentInfos;
            Sum = sum;
        }
        
        public string PeriodCode { get; }
        
        public string Year { get; }
        
        public string Sum { get; }
        
        public string Period { get; }
        
        public string Date { get; }

        /// <summary>
        /// The list reference is stored as passed, so the getter is read-only but holders of the
        /// list can still change its contents.
        /// </summary>
        public List<PaymentOrderData> PaymentInfos { get; }
    }

    internal class PaymentOrderData
    {
        public PaymentOrderData(string kbk, string oktmo, string sum)
        {
            KBK = kbk;
            OKTMO = oktmo;
            Sum = sum;
        }
        
        public string KBK { get; }
        
        public string OKTMO { get; }

        public string Sum { get; }
    }
}
