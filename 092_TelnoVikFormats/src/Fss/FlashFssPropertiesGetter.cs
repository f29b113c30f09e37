/*
 * Assembles an FssDocument from a flat name/value collection. It reads the period bounds as tick
 * counts and copies the remaining entries into a property list headed by the form version.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace TelnoVik.Formats.Fss
{
    public class FlashFssPropertiesGetter
    {
        public static FssDocument GetDocument(int gfv, string formName, string shortFormName, NameValueCollection properties)
        {
            // Missing or unparsable values leave 0, so the code becomes 0 and either bound becomes
            // DateTime.MinValue.
            int.TryParse(properties["AccountingPeriodCode"], out var accountingPeriodCode);
            long.TryParse(properties["AccountingPeriodBegin"], out var periodBegin);
            long.TryParse(properties["AccountingPeriodEnd"], out var periodEnd);
            var datePeriod = new DatePeriod(new DateTime(periodBegin), new DateTime(periodEnd));
            var allProperties = new List<PropEntry>
            {
                new PropEntry("Gfv", gfv.ToString())
            };
            // Every key not named in blackList is copied as it stands; the comparison is exact and
            // case-sensitive.
            allProperties.AddRange(properties.AllKeys.Except(blackList).Select(x => new PropEntry(x, properties[x])));

            // FormName from the collection wins over the formName argument, which is used only
            // when that key is absent.
            return new FssDocument(properties["FormName"] ?? formName, shortFormName, accountingPeriodCode, datePeriod, properties["AccountingPeriod"],
                properties["VidDoc"], properties["NAME"], properties["INN"], properties["KPP"], properties["OGRN"], properties["REG_NUM"],
                properties["DOP_NUM"], properties["KPS_NUM"], properties["Upoln"], properties["CorrectFileName"], allProperties, gfv);
        }
        
        private static readonly string[] blackList = {"formName", "shortFormName", "periodCode", "periodDescription", "periodDescription", "payer/inn", "payer/kpp", "payer/fullName", "dopNum", "kpsNum", "numCorr", "ogrn", "regNum", "upoln", "fileName", "periodBegin", "periodEnd", "gfv"};
    }
}
