/*
 * Builds the property set for an ION request document by reading its values through
 * XmlRequisiteReaderLegacy and adding them to the inherited properties collection. The work starts
 * with the reporting period and the payer's identity. The request code then supplies the form name
 * and a service description, and the response format code becomes a readable format name. Sender,
 * signer, representative and liquidation flags follow, along with the parts parsed from ИдФайл.
 * Lookups use the gfv and classificationSnapshot held by the base class. Some later steps read
 * values added earlier, so the order of the AddProperty calls matters.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Kontur.FormsClassification.Core;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.DataLoad;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using TelnoVik.LIT.DOM.Helpers;
using XLinq = System.Xml.Linq;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class IonPropertiesCollector : BasePropertiesCollector
    {
        public IonPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
            : base(gfv, classificationSnapshot)
        {
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            var period = ReportingPeriodReaderIon.Read(reader);
            AddProperty("AccountingPeriodBegin", period.Begin.Ticks.ToString());
            AddProperty("AccountingPeriodEnd", period.End.Ticks.ToString());

            // A missing value becomes an empty string here, so IDPol is never null at this point.
            // ParseIdFile adds IDPol again later, and the final value depends on how AddProperty
            // treats an existing key.
            var idPol = reader.Read("ЗапрИнфУсл@ИФНС") ?? "";
            string accountingYear = reader.Read("Год");
            string кодЗапр = reader.Read("ЗапрИнфУсл@КодЗапр");
            AddProperty("IDPol", idPol);
            // Tries the legal-entity INN first, then the individual's INN, and falls back to an
            // empty string when neither exists.
            AddProperty("INN", reader.Read("НПЮЛ@ИННЮЛ") ?? reader.Read("НПФЛ@ИННФЛ") ?? "");
            AddProperty("KPP", reader.Read("НПЮЛ@КПП") ?? "");
            AddProperty("AccountingYear", accountingYear);
            AddProperty("TypeInf", "ЗАПРОСИНФУСЛ");
            AddProperty("КодЗапр", кодЗапр);
            // The collection may already hold a FormName. Removing it first means only the name
            // chosen from the request code is left, whatever AddProperty does with a key that
            // already exists.
            properties.Remove("FormName");
            AddProperty("FormName", GetFormNameByCode(кодЗапр));

            // AccountDescription is added only when a year was read. With "2023" it reads "ИОН
            // запрос за 2023 год".
            if (!string.IsNullOrEmpty(accountingYear))
                AddProperty("AccountDescription", "ИОН запрос за " + accountingYear + " год");

            ParseIdFile(reader);

            var serviceId = reader.Read("ЗапрИнфУсл@КодЗапр");
            AddProperty("CreateDate", reader.Read("Документ@ДатаДок"));
            AddProperty("ServiceId", serviceId);

            var formOtvKey = reader.Read("ЗапрИнфУсл@ФормОтв");
            AddProperty("ResponseFormat", GetResponseFormat(formOtvKey));
            AddProperty("ServiceDescription", GetServiceDescription(serviceId));
            AddProperty("SenderName", reader.Read("СвОтпр/СвОтпрЮЛ@НаимОрг") ?? reader.ReadFio("СвОтпрФЛ/ФИО", " "));
            AddProperty("SenderInnInside", reader.Read("СвОтпр/СвОтпрЮЛ@ИННЮЛ") ?? reader.Read("СвОтпрФЛ@ИННФЛ"));
            AddProperty("SenderKppInside", reader.Read("СвОтпр/СвОтпрЮЛ@КПП"));

            // The flag is added only when the classification rule says so. Otherwise the key is
            // left out rather than set to "false".
            if (classificationSnapshot.ClassificationTrash.FormWithRepresentative(gfv, reader.Read("Подписант@ПрПодп")))
                AddProperty("FormWithRepresentative", "true");    

            AddProperty("fioPodp", reader.ReadFio("Подписант/ФИО", " "));
            AddProperty("prPodp", reader.Read("Подписант@ПрПодп"));
            AddProperty("fioNP", reader.ReadFio("НПИП/ФИОИП", " ") ?? reader.ReadFio("НПФЛ/ФИО", " "));
            AddProperty("PayerName", reader.Read("НПЮЛ@НаимОрг") ?? reader.ReadFio("ФИО", " "));
            // Maps the QUART_NUM value to a period code string for this gfv. Of the parts parsed
            // from that string, only the modifier is used below.
            var periodCodeString = classificationSnapshot.FormatProperties.GetCodeForPropertyValue(gfv, FormsClassification.FormatsProperties.PropertyEnum.Period, reader.Read("QUART_NUM"));
            FormsClassification.FormatsProperties.PeriodsEnum periodType;
            int periodNumber;
            FormsClassification.FormatsProperties.PeriodModifiersEnum periodModifer;
            classificationSnapshot.PeriodCodesHelper.ParsePeriodsString(periodCodeString, out periodType, out periodModifer, out periodNumber);
            // Either of the two modifier bits is enough. A modifier with only UlLikv set gives
            // "true", and one with neither bit set gives "false".
            var isLikvidation = (periodModifer & FormsClassification.FormatsProperties.PeriodModifiersEnum.UlItog) != 0 || (periodModifer & FormsClassification.FormatsProperties.PeriodModifiersEnum.UlLikv) != 0;
            AddProperty("IsLikvidation", isLikvidation ? "true" : "false");

            // Reads back the prPodp value added above, so this check must stay after that
            // AddProperty call. The boss name takes the first FIO found, trying the signer first
            // and then the payer elements in the order shown.
            if (classificationSnapshot.ClassificationTrash.NeedBossName(gfv, properties["prPodp"]))
                AddProperty("BossName", reader.ReadFio("Подписант/ФИО", " ") ?? reader.ReadFio("НПЮЛ/ФИО", " ") ?? reader.ReadFio("НПФЛ/ФИО", " ") ?? reader.ReadFio("СведФЛ1/ФИОФЛ", " ") ?? reader.ReadFio("НПФЛ3/ФИОФЛ", " "));
        }

        /// <summary>
        /// A null or unknown id returns a fallback message with the id embedded. For example, "7"
        /// gives "Неизвестный вид услуги 7 (элемент 'КодЗапр').", and a null id leaves that gap
        /// empty.
        /// </summary>
        private static string GetServiceDescription(string serviceId)
        {
            if (serviceId != null && requestDescription.ContainsKey(serviceId))
                return requestDescription[serviceId];
            return "Неизвестный вид услуги " + serviceId + " (элемент 'КодЗапр').";
        }

        /// <summary>
        /// A known key maps to its format name ("2" becomes "XML"). An unknown key is returned
        /// unchanged ("9" stays "9"), and null returns null.
        /// </summary>
        private static string GetResponseFormat(string responseFormatKey)
        {
            if (responseFormatKey != null && responseFormat.ContainsKey(responseFormatKey))
                return responseFormat[responseFormatKey];
            return responseFormatKey;
        }

        /// <summary>
        /// A null or unrecognised code falls to the default branch and produces the generic
        /// unknown-request name.
        /// </summary>
        private string GetFormNameByCode(string code)
        {
            switch (code)
            {
                case "1":
                    return "Справка о состоянии расчетов по налогам, сборам, пеням и штрафам";
                case "2":
                    return "Выписка операций по расчетам с бюджетом";
                case "3":
                    return "Перечень налоговых деклараций (расчетов) и бухгалтерской отчетности";
                case "4":
                    return "Акт сверки расчетов по налогам, сборам, пеням и штрафам";
                case "5":
                    return "Справка об исполнении налогоплательщиком обязанности по уплате налогов, сборов, пеней, штрафов";
                default:
                    return "Неизвестный ИОН запрос";
            }
        }

        /// <summary>
        /// Splits the file identifier with FnsHelper, using the current gfv, and stores each part
        /// as its own property. The parsed IDPol is also stored under idPolFromIdFile, so it stays
        /// available even though IDPol itself is overwritten or merged.
        /// </summary>
        private void ParseIdFile(XmlRequisiteReaderLegacy reader)
        {
            AddProperty("ИдФайл", reader.Read("ИдФайл"));
            
            string idFilePrefix;
            string idPol;
            string mriCode;
            string correctFileName;
            string senderInn;
            string senderKpp;
            string docId;
            
            FnsHelper.ParseIdFile(gfv, reader.Read("ИдФайл"), out idFilePrefix, out idPol , out mriCode, out correctFileName, out senderInn, out senderKpp, out docId);
            
            AddProperty("CorrectFileName", correctFileName);
            AddProperty("IDPol", idPol);
            AddProperty("idPolFromIdFile", idPol);
            AddProperty("MriCode", mriCode);
            AddProperty("docId", docId);
            AddProperty("senderInn", senderInn);
            AddProperty("senderKpp", senderKpp);
            AddProperty("IdFilePrefix", idFilePrefix);
        }

        /// <summary>
        /// Keys are the request codes as strings, "1" to "5". GetServiceDescription looks up this
        /// table.
        /// </summary>
        private static readonly Dictionary<string, string> requestDescription = new Dictionary<string, string>
        {
            {"1", "Справка о состоянии расчетов по налогам, сборам, пеням и штрафам"},
            {"2", "Выписка операций по расчетам с бюджетом"},
            {"3", "Перечень налоговых деклараций (расчетов) и бухгалтерской отчетности"},
            {"4", "Акт сверки расчетов по налогам, сборам, пеням и штрафам"},
            {"5", "Справка об исполнении налогоплательщиком (плательщиком сборов, налоговым агентом) обязанности по уплате налогов, сборов, пеней, штрафов"}
        };

        /// <summary>
        /// Keys are the format codes as strings, "1" to "4". GetResponseFormat looks up this table.
        /// </summary>
        private static readonly Dictionary<string, string> responseFormat = new Dictionary<string, string>
        {
            {"1", "RTF"},
            {"2", "XML"},
            {"3", "XLS"},
            {"4", "PDF"}
        };
    }
}
