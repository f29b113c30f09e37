/*
 * Builds an FnsDocument for a 2-NDFL form from a flat NameValueCollection of form properties.
 * GetDocument maps period, payer, sender and tax-office properties into the document's named
 * arguments. GetAdditionalProperties copies every key not on the blacklist as a PropEntry and then
 * appends derived entries through the PropEntry Add extension. Because that extension keeps an
 * earlier non-empty value, a passed-through key equal to a derived key shadows the derived value.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using TelnoVik.Formats;
using Kontur.FormsClassification.Tools;
using Kontur.FormsClassification.Trash;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class Flash2NdflPropertiesGetter
    {
        /// <summary>
        /// Only the gfv's variant id, a few fixed keys and the additional-property list decide the
        /// result; the formName argument is used only when the properties carry no FormName.
        /// </summary>
        public IFnsDocument GetDocument(int gfv, string formName, string shortFormName, string knd, NameValueCollection properties)
        {
            DatePeriod accountingPeriod = null;
            long begin, end;
            // Both bounds are parsed as DateTime ticks, and the period is built only when both
            // parse; otherwise reportingPeriod stays null.
            if (long.TryParse(properties["AccountingPeriodBegin"], out begin) && long.TryParse(properties["AccountingPeriodEnd"], out end))
                accountingPeriod = new DatePeriod(new DateTime(begin), new DateTime(end));
            var fioPodp = properties["fioNP"];
            // Falls back to the fioNP value when PayerName is absent, so the same text can serve
            // as both payer name and the fourth TaxPayer argument.
            var payerName = properties["PayerName"] ?? fioPodp;
            var payerInn = properties["INN"];
            var payerKpp = properties["KPP"];
            var senderInn = properties["senderInn"];
            var mriCodeProvidedByFormString = properties["idPolFromIdFile"];
            var mriCodeProvidedByForm = properties["MriCode"];
            // MriCode is replaced by idPolFromIdFile only when MriCode is present but empty; a
            // missing MriCode stays null.
            if (mriCodeProvidedByFormString != null && mriCodeProvidedByForm == String.Empty)
                mriCodeProvidedByForm = mriCodeProvidedByFormString;
            // For variant id 6 and above, prizVidDoc is "первичный" when IsCorrective is missing
            // or exactly "false", and "корректирующий" for any other value; below 6 it is null.
            // senderKpp defaults to an empty string, and mriCodeProvidedByForm is true only for
            // the exact text "true".
            return new FnsDocument(
                null,
                properties["FormName"] ?? formName,
                shortFormName,
                knd,prizVidDoc: IdHelperCore.GetVariantId(gfv) >= 6 ? (properties["IsCorrective"] == null || properties["IsCorrective"] == "false" ? "первичный" : "корректирующий") : null,
                reportingPeriod: accountingPeriod,
                senderInn: senderInn,
                senderKpp: properties["senderKpp"] ?? "",
                taxPayer: new TaxPayer(payerName, payerInn, payerKpp, fioPodp),
                ifnsCode: mriCodeProvidedByFormString,
                mriCodeProvidedByForm: properties["mriCodeProvidedByForm"] == "true",
                mriCode : mriCodeProvidedByForm,
                infType : properties["TypeInf"],
                kodNo: properties["КодНО"],
                additionalProperties: GetAdditionalProperties(gfv, properties),
                gfv:gfv);
        }

        /// <summary>
        /// Virtual so a derived getter can change the extra entries.
        /// </summary>
        protected virtual List<PropEntry> GetAdditionalProperties(int gfv, NameValueCollection properties)
        {
            var result = new List<PropEntry>();
            // Except uses the default case-sensitive comparer, so a property spelled "Gfv" is not
            // caught by the blacklisted "gfv". It is copied here and then keeps priority over the
            // derived Gfv entry, unless its value is empty.
            result.AddRange(properties.AllKeys.Except(blackList).Select(x => new PropEntry(x, properties[x])));
            result.Add("Gfv", gfv.ToString());
            var accountingPeriodCode = properties["AccountingPeriodCode"];
            // Only the code "0" is mapped to "34"; a missing code is added with a null value.
            result.Add("ReportingPeriodCode", accountingPeriodCode != "0" ? accountingPeriodCode : "34");
            result.AddIfNotNull("ReportingYear", properties["AccountingYear"]);
            result.AddIfNotNull("FilenamePrefix", properties["IdFilePrefix"]);
            result.Add("ContentType", "xml");
            // When ИдФайл is absent, the null concatenates as empty text and the file name becomes
            // just ".xml".
            result.Add("Filename", properties["ИдФайл"] + ".xml");
            result.AddIfNotNullOrEmpty("FioPodp", properties["fioPodp"]);
            result.AddIfNotNull("ПрПодп", properties["prPodp"]);
            result.Add("IdFile", properties["ИдФайл"]);
            // An empty BossName is turned into null so that AddIfNotNull skips it.
            result.AddIfNotNull("BossName", properties["BossName"] == "" ? null : properties["BossName"]);
            result.AddIfNotNullOrEmpty("NaimOrgUpPred", properties["naimOrgUpPred"]);
            result.AddIfNotNull("DocId", properties["docId"]);
            result.Add("Is2ndfl", "true");
            result.Add("FileCreationDate", FormatDate(properties["fileCreationDate"]));
            return result;
        }

        /// <summary>
        /// Parses the text with ru-RU rules and rewrites it as yyyy-MM-dd, so day.month.year input
        /// comes out in year-month-day order. Null, empty or unparsable text is returned unchanged.
        /// </summary>
        private static string FormatDate(string date)
        {
            if(string.IsNullOrEmpty(date))
                return date;
            DateTime dateAsDateTime;
            if(!DateTime.TryParse(date, new CultureInfo("ru-RU"), DateTimeStyles.None, out dateAsDateTime))
                return date;
            return dateAsDateTime.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Keys either consumed by GetDocument or produced under the document's own names; an
        /// instance field, compared case-sensitively.
        /// </summary>
        private readonly string[] blackList = new string[]
            {
                "additionalPropertiesNames",
                "FormName", 
                "AccountingPeriodBegin", 
                "AccountingPeriodEnd", 
                "AccountingPeriod", 
                "PeriodCode", 
                "fioNP", 
                "fioPodp", 
                "PayerName", 
                "INN", 
                "KPP", 
                "AccountingPeriodCode", 
                "AccountingYear", 
                "CorrectionNumber",
                "IdFilePrefix",
                "CorrectFileName", 
                "fioPred", 
                "naimOrgUpPred", 
                "КНД", 
                "IsCorrective", 
                "senderInn", 
                "senderKpp",
                "idPolFromIdFile",
                "mriCodeProvidedByForm",
                "MriCode",
                "TypeInf",
                "ПоМесту",
                "КодНО",
                "ВерсПрог",
                "prPodp",
                "OKPO",
                "VidDoc",
                "AccountDescription",
               "senderName",
               "OriginalIdFile",
               "IDPol",
               "ИдФайл",
               "paymentOrderJson",
               // предопределённые тоже исключаем.
               "PropertiesVersion",
               "BossName",
               "docId",
               "fileCreationDate",
               "FileCreationDate",
               "formName",
               "shortFormName",
               "knd",
               "prizVidDoc",
               "sender/inn",
               "sender/kpp",
               "sender/fullName",
               "senderInside/fullName",
               "senderInside/inn",
               "senderInside/kpp",
               "payer/inn",
               "payer/kpp",
               "payer/fio",
               "payer/fullName",
               "ifnsCode",
               "kodNo",
               "isXml",
               "mriCode",
               "mriCodeProvidedByForm",
               "infType",
               "periodBegin",
               "periodEnd",
               "gfv",
            };
    }
}
