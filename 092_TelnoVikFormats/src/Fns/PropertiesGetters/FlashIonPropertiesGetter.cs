/*
 * Builds an Ion.IonDocument from a NameValueCollection of properties. GetDocument parses the
 * reporting period and resolves the MRI code. It then builds a sender, an inner "squeezing" party
 * and a payer as TaxPayer objects, and collects the extras through the virtual
 * GetAdditionalProperties. All of these go with the injected IClassificationTrash to the
 * IonDocument constructor. That trash object is the only instance state and is passed along
 * unchanged on each call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Kontur.FormsClassification.Trash;

#pragma warning disable 1591

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class FlashIonPropertiesGetter
    {
        /// <summary>
        /// Set once in the constructor and forwarded to every IonDocument built here.
        /// </summary>
        private readonly IClassificationTrash classificationTrash;

        /// <summary>
        /// Keys kept out of the verbatim copy because they map to typed values or are re-added
        /// under another name, as docId becomes FileId.
        /// </summary>
        private static readonly string[] blackList = new[]
        {
            // А это для наглядности пусть будет
            "additionalPropertiesNames",

            // эти параметры перенесены в типизированные поля класса
            "FormName", "AccountingPeriodBegin", "AccountingPeriodEnd", "AccountingPeriod", "PeriodCode",
            "fioNP", "fioPodp", "PayerName", "INN", "KPP", "AccountingPeriodCode",
            "AccountingYear", "CorrectionNumber", "IdFilePrefix", "CorrectFileName",
            "fioPred", "naimOrgUpPred", // Эти поля не используется в данный момент. Но можно использовать позже.

            "КНД", 
            "IsCorrective", 
            "senderInn", "senderKpp",
            "idPolFromIdFile", "mriCodeProvidedByForm", "MriCode", "TypeInf", "ПоМесту", "КодНО", "ВерсПрог", "prPodp", "OKPO", "VidDoc",

            //Описание документа
            "AccountDescription", "senderName", "OriginalIdFile", "IDPol", "ИдФайл", "paymentOrderJson",
            "PropertiesVersion",
			"BossName",

            "КодЗапр", "docId",

            // Properties of FnsDocTest
            "formName", "shortFormName", "knd", "prizVidDoc", "sender/inn", "sender/kpp", 
            "sender/fullName", "senderInside/fullName", "senderInside/inn", "senderInside/kpp", 
            "payer/inn", "payer/kpp", "payer/fio", "payer/fullName", "ifnsCode", "kodNo", "isXml",
            "mriCode", "mriCodeProvidedByForm", "infType", "periodBegin", "periodEnd", "gfv"
        };

        public FlashIonPropertiesGetter(IClassificationTrash classificationTrash)
        {
            this.classificationTrash = classificationTrash;
        }

        public IFnsDocument GetDocument(int gfv, NameValueCollection properties)
        {
            DatePeriod reportingPeriod;
            long beginTicks;
            long endTicks;
            if (long.TryParse(properties["AccountingPeriodBegin"], out beginTicks) &&
                long.TryParse(properties["AccountingPeriodEnd"], out endTicks))
            {
                reportingPeriod = new DatePeriod(
                    new DateTime(beginTicks),
                    new DateTime(endTicks));
            } else
            {
                // Missing or unparsable bounds give a period spanning the whole DateTime range,
                // never null.
                reportingPeriod = new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
            }

            var idPolFromIdFile = properties["idPolFromIdFile"];
            var mriCode = properties["MriCode"];
            if (idPolFromIdFile != null && mriCode == string.Empty)
                mriCode = idPolFromIdFile;

            var senderInn = properties["senderInn"];
            var senderKpp = properties["senderKpp"] ?? "";
            // Both parties take their name from SenderName. The outer sender uses senderInn and
            // senderKpp, with the KPP defaulting to empty. The inner one uses SenderInnInside and
            // SenderKppInside, which may stay null.
            var sender = new TaxPayer(properties["SenderName"], senderInn, senderKpp);
            var squeezing =
                new TaxPayer(properties["SenderName"],
                        properties["SenderInnInside"],
                        properties["SenderKppInside"]);
            var payer = GetTaxPayer(properties);

            var additionalProperties = GetAdditionalProperties(gfv, properties);

            return new Ion.IonDocument(
                classificationTrash, 
                reportingPeriod, 
                idPolFromIdFile, 
                mriCode,
                payer, sender, squeezing, additionalProperties, gfv);
        }

        /// <summary>
        /// Falls back to fioNP as the payer name when PayerName is missing and passes fioNP as the
        /// full name.
        /// </summary>
        protected virtual TaxPayer GetTaxPayer(NameValueCollection nvc)
        {
            var fioPhis = nvc["fioNP"];
            var payerName = nvc["PayerName"];
            var inn = nvc["INN"];
            var kpp = nvc["KPP"];
            if (payerName == null)
            {
                payerName = fioPhis;
            }
            return new TaxPayer(payerName, inn, kpp, fioPhis);
        }

        protected virtual List<PropEntry> GetAdditionalProperties(int gfv, NameValueCollection properties)
        {
            var rawAdditionalPropertiesproperties = new List<PropEntry>();
            rawAdditionalPropertiesproperties.Add("Gfv", gfv.ToString());
            var additionalPropertiesproperties = rawAdditionalPropertiesproperties;
            // Except here uses the default string comparer, so matching is case-sensitive: a key
            // spelled "inn" is copied while "INN" is dropped. Repeated keys are still removed.
            var excludedKeys = properties.AllKeys.Except(blackList);

            foreach (var key in excludedKeys)
                additionalPropertiesproperties.AddIfNotNull(key, properties[key]);

            // The period code comes from AccountingPeriodCode, and a missing or "0" value becomes
            // "99".
            var periodCode = properties["AccountingPeriodCode"];
            additionalPropertiesproperties.Add(
                "ReportingPeriodCode",
                periodCode != "0" && periodCode != null ? periodCode : "99");
            additionalPropertiesproperties.AddIfNotNull("ReportingYear", properties["AccountingYear"]);
            
            additionalPropertiesproperties.AddIfNotNull("FilenamePrefix", properties["IdFilePrefix"]);
            additionalPropertiesproperties.Add("ContentType", "xml");
            var idFile = properties["ИдФайл"];
            // Concatenation treats a missing ИдФайл as empty, so Filename is then just ".xml"
            // rather than null.
            var fileName = properties["ИдФайл"] + ".xml";
            additionalPropertiesproperties.Add("Filename", fileName);
            additionalPropertiesproperties.AddIfNotNull("FioPodp", properties["fioPodp"]);
            // ПрПодп and IdFile are added with Add, so they appear even when prPodp or ИдФайл is
            // absent.
            additionalPropertiesproperties.Add("ПрПодп", properties["prPodp"]);
            additionalPropertiesproperties.Add("IdFile", idFile);
            additionalPropertiesproperties.AddIfNotNull("BossName", properties["BossName"]);
            additionalPropertiesproperties.AddIfNotNullOrEmpty("NaimOrgUpPred", properties["naimOrgUpPred"]);
            // docId is in the black list above, so its value shows up only under the FileId key.
            additionalPropertiesproperties.AddIfNotNull("FileId", properties["docId"]);
            return additionalPropertiesproperties;
        }
    }
}
