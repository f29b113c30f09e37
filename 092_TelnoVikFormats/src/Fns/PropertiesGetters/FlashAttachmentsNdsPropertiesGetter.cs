/*
 * Reuses the FlashF5 getter unchanged except that the payer is always a TaxPayer with all four
 * arguments null.
 */
using System.Collections.Specialized;
using Kontur.FormsClassification.Tools;

namespace TelnoVik.Formats.Fns.PropertiesGetters 
{
    public class FlashAttachmentsNdsPropertiesGetter : FlashF5PropertiesGetter
    {
        protected override TaxPayer GetTaxPayer(NameValueCollection nvc)
        {
            return new TaxPayer(null, null, null, null);
        }
    }
}
