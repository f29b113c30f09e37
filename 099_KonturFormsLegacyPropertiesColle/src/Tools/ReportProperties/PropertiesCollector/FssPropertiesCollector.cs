/*
 * Fills report, payer and registration properties from a flat XML layout read through the FSS
 * helper. INN and OGRN are normalised with the KPP value, and the receiver id is built from the
 * first four characters of KPS_NUM. Depending on the form's F4FORM_version compared with 0.6,
 * Upoln, DOP_NUM or both are also copied.
 */
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class FssPropertiesCollector : XmlPropertiesCollector
    {
        public FssPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
            helper = new FssHelper(classificationSnapshot);
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            // корр
            string correctionNumber = reader.Read("NumCorr");
            // A missing NumCorr counts as correction "0". The period is taken from YEAR_NUM and
            // QUART_NUM.
            AddReportProperties(correctionNumber ?? "0", reader.Read("YEAR_NUM"), reader.Read("QUART_NUM"), null, null, null);
            var rawInn = reader.Read("INN");
            var rawOgrn = reader.Read("OGRN");
            var kpp = reader.Read("KPP");
            AddProperty("INN", GetRealInn(rawInn, kpp));
            AddProperty("KPP", kpp);
            AddProperty("OGRN", GetRealOgrn(rawOgrn, kpp));

            string name = reader.Read("NAME");
            AddProperty("NAME", name);
            AddProperty("PayerName", name);

            // The corrected file name is built from the registration number, year and quarter.
            AddProperty("CorrectFileName", FssHelper.BuildCorrectFileName(reader.Read("REG_NUM"), reader.Read("YEAR_NUM"), reader.Read("QUART_NUM")));

            AddProperty("REG_NUM", reader.Read("REG_NUM"));

            string oldKpsNum = reader.Read("KPS_NUM");
            // "12345678" gives "РО ФСС 1234". A null, empty or shorter-than-four value leaves just
            // "РО ФСС " with its trailing space.
            string newKpsNum = string.IsNullOrEmpty(oldKpsNum) ? string.Empty : oldKpsNum.Length < 4 ? string.Empty : oldKpsNum.Substring(0, 4);
            AddProperty("IDPol", "РО ФСС " + newKpsNum);

            // Forms missing from the classification, or without F4FORM_version, get neither Upoln
            // nor DOP_NUM. Version 0.6 itself passes both comparisons, so it gets both properties.
            if (classificationSnapshot.Classification.TryGetForm(gfv, out var formData))
            {
                var f4FormVersion = formData.Properties["F4FORM_version"];
                if (!string.IsNullOrEmpty(f4FormVersion))
                {
                    var actualVersion = F4Version.Parse(f4FormVersion);
                    var f4VersionField = F4Version.Parse("0.6");
                    var compareResult = F4Version.Compare(actualVersion, f4VersionField);
                    if (compareResult >= 0)
                        AddProperty("Upoln", reader.Read("Upoln"));
                    if (compareResult <= 0)
                        AddProperty("DOP_NUM", reader.Read("DOP_NUM"));
                }
            }
            
            AddProperty("KPS_NUM", oldKpsNum);
        }
        
        /// <summary>
        /// Ten-character values and any other length come back unchanged. A twelve-character value
        /// starting with "00" loses those two characters only when KPP is non-empty, so
        /// "001234567890" with a KPP gives "1234567890".
        /// </summary>
        private string GetRealInn(string sourceInn, string kpp)
        {
            if (sourceInn == null)
                return null;

            switch (sourceInn.Length)
            {
                case 10:
                    return sourceInn;
                case 12:
                    //если есть кпп, значит компания - ЮЛ, значит инн для компаний-ЮЛ - это 10 знаков
                    if (!sourceInn.StartsWith("00")) return sourceInn;
                if(!string.IsNullOrEmpty(kpp)) return sourceInn.Substring(2);
                break;
            }
            return sourceInn;
        }

        /// <summary>
        /// Same rule as for INN, with lengths 13 and 15. For example, "001234567890123" with a KPP
        /// gives "1234567890123".
        /// </summary>
        private string GetRealOgrn(string sourceOgrn, string kpp)
        {
            if (sourceOgrn == null)
                return null;
            switch (sourceOgrn.Length )
            {
                case 13:
                    return sourceOgrn;
                case 15:
                    //если есть кпп, значит компания - ЮЛ, значит ОГРН для компаний-ЮЛ - это 13 знаков
                    if (!sourceOgrn.StartsWith("00")) return sourceOgrn;
                    if (!string.IsNullOrEmpty(kpp)) return sourceOgrn.Substring(2);
                    break;
            }
            return sourceOgrn;
        }
    }
}
