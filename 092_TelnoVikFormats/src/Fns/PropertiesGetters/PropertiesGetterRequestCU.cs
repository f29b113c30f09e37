using System.IO;
using Kontur.FormsClassification.Core;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    /// <summary>
    /// Getter for the forms of GF 106200: the payer stands in the buyer requisites (ИдНомПокР1,
    /// or ИдНомПок1 for form 106201) and the document kind in ПВДок, where only 4, 5 and 6 are
    /// corrective.
    /// </summary>
    public class PropertiesGetterRequestCU : PropertiesGetterF5
    {
        public PropertiesGetterRequestCU(IClassificationProvider classificationProvider, Stream content, int gfv,
                                         AbstractReportingPeriodReader pr)
            : base(classificationProvider, content, gfv, pr)
        {
        }

        protected override string PrizVidDocName => "ПВДок";

        public override string PrizVidDoc
        {
            get
            {
                var pvDoc = reader.Read(PrizVidDocName);
                return pvDoc == "4" || pvDoc == "5" || pvDoc == "6" ? "корректирующий" : "первичный";
            }
        }

        public override TaxPayer TaxPayer
        {
            get
            {
                var suffix = gfv == 106201 ? "Пок1" : "ПокР1";
                return new TaxPayer(reader.Read("Наим" + suffix), reader.Read("ИдНом" + suffix), reader.Read("КПП" + suffix));
            }
        }
    }
}
