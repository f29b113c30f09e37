/*
 * Holds one payment order: its period, date, year, period code and a list of PaymentOrderData
 * lines, plus a running decimal total of their sums. AddPaymentInfos appends lines and adds their
 * parsed sums to the total. CollapsePaymentOrderDate then merges lines that share a KBK and OKTMO.
 * Sums are kept as invariant-culture strings and parsed with NumberStyles.Number, so "1,000.5"
 * reads as 1000.5. A sum that does not parse counts as zero.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Newtonsoft.Json;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.Common
{
    internal class PaymentOrder
    {
        public const string PropertyName = "paymentOrderJson";

        public PaymentOrder(string period, string date, string year, string periodCode)
        {
            Period = period;
            Date = date;
            Year = year;
            PeriodCode = periodCode;
            PaymentInfos = new List<PaymentOrderData>();
        }

        public string PeriodCode { get; }

        public string Year { get; }

        /// <summary>
        /// Only AddPaymentInfos raises this total; CollapsePaymentOrderDate does not change it,
        /// since merging keeps the overall sum.
        /// </summary>
        private decimal sum;

        public string Sum => sum.ToString(CultureInfo.InvariantCulture);

        public string Period { get; }

        public string Date { get; }

        public List<PaymentOrderData> PaymentInfos { get; private set; }

        public void AddPaymentInfos(List<PaymentOrderData> paymentInfos)
        {
            PaymentInfos.AddRange(paymentInfos);
            var paymentOrderSums = paymentInfos.Select(p =>
            {
                // When TryParse fails, s is left at 0, so a bad sum adds nothing instead of
                // throwing.
                decimal.TryParse(p.Sum, NumberStyles.Number, CultureInfo.InvariantCulture, out var s);
                return s;
            });
            sum += paymentOrderSums.Sum();
        }

        /// <summary>
        /// Keeps the first line of each KBK/OKTMO pair and adds later sums into it. For example,
        /// (A, X, "100.50") and (A, X, "20") become one line (A, X, "120.50"). The kept object is
        /// changed in place, so any other list holding the same reference sees the new Sum.
        /// </summary>
        public void CollapsePaymentOrderDate()
        {
            var collapsedList = new List<PaymentOrderData>();
            foreach (var payment in PaymentInfos)
            {
                // Plain string equality, so two null KBK values also match.
                var collapsedPaymentInfo = collapsedList.Where(p => p.KBK == payment.KBK && p.OKTMO == payment.OKTMO).ToList();
                if (!collapsedPaymentInfo.Any())
                {
                    collapsedList.Add(payment);
                    continue;
                }
                // The collapsed list never holds two lines with the same key, so Single cannot
                // find duplicates here.
                var single = collapsedPaymentInfo.Single();
                decimal.TryParse(payment.Sum, NumberStyles.Number, CultureInfo.InvariantCulture, out var paymentSum);
                decimal.TryParse(single.Sum, NumberStyles.Number, CultureInfo.InvariantCulture, out var founded);
                single.Sum = (founded + paymentSum).ToString(CultureInfo.InvariantCulture);
            }
            PaymentInfos = collapsedList;
        }

        public static PaymentOrder Deserialize(string serializedPaymentData)
        {
            return JsonConvert.DeserializeObject<PaymentOrder>(serializedPaymentData);
        }
    }
}
