/*
 * Carries one payment line: KBK, OKTMO and a sum, all as mutable strings.
 */
namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.Common
{
    internal class PaymentOrderData
    {
        public string KBK { get; set; }

        public string OKTMO { get; set; }

        public string Sum { get; set; }

        /// <summary>
        /// A shallow copy; setting Sum on the copy leaves the source untouched.
        /// </summary>
        public PaymentOrderData Clone()
        {
            return (PaymentOrderData)MemberwiseClone();
        }

        public override string ToString()
        {
            return "KBK=" + KBK + ", OKTMO=" + OKTMO + ", Sum=" + Sum;
        }
    }
}
