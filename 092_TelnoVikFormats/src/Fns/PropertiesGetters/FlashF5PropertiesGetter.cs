/*
 * Builds an IFnsDocument from a NameValueCollection of form properties through overridable steps.
 * GetDocument parses the reporting period and then calls the virtual GetTaxPayer and
 * GetAdditionalProperties. Their results go into the FnsDocument constructor together with the
 * typed fields. Subclasses change the extras by overriding BlackListSpecific, which
 * GetAdditionalProperties filters on, and by extending GetAdditionalProperties after calling the
 * base version. Instances hold no state of their own; the static black list is shared by all of
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Kontur.FormsClassification.Tools;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class FlashF5PropertiesGetter
    {
        /// <summary>
        /// Keys never copied verbatim into the extras, matched case-insensitively. They feed typed
        /// fields, are re-added under other names below, or are read elsewhere. Keys that
        /// GetAdditionalProperties re-adds under the same name, such as okved and BossName, are
        /// listed so that the re-added entry comes after the generic ones and is not duplicated.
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
            "idPolFromIdFile", "MriCode", "TypeInf", "ПоМесту", "КодНО", "ВерсПрог", "prPodp", "VidDoc",

            //Описание документа
            "AccountDescription", "senderName", "OriginalIdFile", "IDPol", "ИдФайл", "paymentOrderJson",
            "PropertiesVersion",
			"BossName",

            "okved",

            // Эти параметры используются только в FormatExtractor
            "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/АдрРФ/@КодРегион",
            "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@ВыдДок",
            "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@ДатаДок",
            "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@КодВидДок",
            "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/УдЛичн/@СерНомДок",
            "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/ФИО/@Имя",
            "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/ФИО/@Отчество",
            "/Файл/Документ/СвУпПред/СвПред/СведФизЛ/ФИО/@Фамилия",

            // Эти параметры используются только в FlashNvpParser
            // исключение делаем только для префицированный, остальные пропускаем в аддишенал проперти как есть
            "beginDate", "endDate", "docId", "КодЗапр",

            // Эти параметры используются только при чтении ВекселяВодителяПроверки.xml
            "/Файл/Документ/НДС/СумУплНП/@СумПУ_173.1",
            "/Файл/Документ/НДС/СумУплНП/@СумПУ_173.5",

            // Эти параметры используются только при чтении псд.xml
            "ПризнНал8",
            "ПризнНал8-12",

            // Эти параметры используются только при чтении VPPSD_
            "fioRuk", "periodDescription", "kpsNum",
            "numCorr", "ogrn", "upoln",

            "fileName",
			"periodBegin",
            "periodEnd",


            "formName", "shortFormName", "knd", "prizVidDoc", "sender/inn", "sender/kpp", 
            "sender/fullName", "senderInside/fullName", "senderInside/inn", "senderInside/kpp", 
            "payer/inn", "payer/kpp", "payer/fio", "payer/fullName", "ifnsCode", "kodNo", "isXml",
            "mriCode", "mriCodeProvidedByForm", "infType", "periodBegin", "periodEnd", "gfv"
        };

        /// <summary>
        /// Параметры, которые не относятся к понятию "Доп. реквизиты", но в добавок этим классом не обрабатываются
        /// </summary>
        protected virtual string[] BlackListSpecific()
        {
            // The default adds no extra exclusions; overrides return the keys that their own
            // GetAdditionalProperties maps to different names.
            return new string[0];
        }

        /// <summary>
        /// The returned document always has a non-null reporting period and a non-null sender KPP.
        /// </summary>
        public IFnsDocument GetDocument(int gfv, string formName, string shortFormName, string knd, NameValueCollection properties)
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
                // When either bound is missing or not a tick count, the period spans the whole
                // DateTime range instead of being null.
                reportingPeriod = new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
            }

            var taxPayer = GetTaxPayer(properties);

            var idPolFromIdFile = properties["idPolFromIdFile"];
            var mriCode = properties["MriCode"];
            // Only an empty, not a missing, MriCode is replaced by idPolFromIdFile.
            if (idPolFromIdFile != null && mriCode == string.Empty)
                mriCode = idPolFromIdFile;

            List<PropEntry> additionalProperties = GetAdditionalProperties(gfv, properties);

            // The sender INN and KPP are read straight from the properties, and a missing KPP
            // becomes an empty string whatever the INN holds. IsCorrective and
            // mriCodeProvidedByForm count as true only for the exact text "true".
            return new FnsDocument(null,
                                   properties["FormName"] ?? formName,
                                   shortFormName,
                                   knd,
                                   properties["IsCorrective"] == "true" ? "корректирующий" : "первичный",
                                   reportingPeriod,
                                   properties["senderInn"], //заполняются только в корзине
                                   properties["senderKpp"] ?? "",//заполняются только в корзине
                                   taxPayer,
                                   idPolFromIdFile,
                                   properties["mriCodeProvidedByForm"] == "true",
                                   mriCode,
                                   properties["TypeInf"],
                                   properties["КодНО"],
                                   additionalProperties,
                                   gfv
                );
        }

        /// <summary>
        /// Uses fioNP as the payer name when PayerName is missing and always passes fioNP as the
        /// person's full name; INN and KPP may be null.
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
            // Both exclusions compare case-insensitively, so "inn" is dropped just like "INN";
            // Except also drops repeated keys.
            var excludedKeys = properties.AllKeys
                                         .Except(blackList, StringComparer.OrdinalIgnoreCase)
                                         .Except(BlackListSpecific(), StringComparer.OrdinalIgnoreCase);

            foreach (var key in excludedKeys)
                additionalPropertiesproperties.AddIfNotNull(key, properties[key]);

            var periodCode = properties["PeriodCode"];
            // A missing or "0" PeriodCode becomes "34".
            additionalPropertiesproperties.Add("ReportingPeriodCode", periodCode != "0" && periodCode != null ? periodCode : "34");
            additionalPropertiesproperties.AddIfNotNull("okved", properties["okved"]);
            additionalPropertiesproperties.AddIfNotNull("ReportingYear", properties["AccountingYear"]);
            // The CorrectionNumber entry is skipped entirely when IdHelperCore.GetGF maps gfv to
            // 106200. Otherwise it is taken from VidDoc, with "0" when VidDoc is missing.
            if (IdHelperCore.GetGF(gfv) != 106200)
            {
                additionalPropertiesproperties.Add("CorrectionNumber", properties["VidDoc"] ?? "0");
            }
            additionalPropertiesproperties.AddIfNotNull("FilenamePrefix", properties["IdFilePrefix"]);
            additionalPropertiesproperties.Add("ContentType", "xml");
            var idFile = properties["ИдФайл"];
            // CorrectFileName wins; otherwise a non-empty ИдФайл gets the .xml extension, so "ABC"
            // becomes "ABC.xml", and an empty or missing one leaves the name null.
            var fileName = properties["CorrectFileName"] ?? (string.IsNullOrEmpty(idFile) ? null : idFile + ".xml");
            // Added with Add, so Filename and IdFile below are appended even when their values are
            // null.
            additionalPropertiesproperties.Add("Filename", fileName);
            additionalPropertiesproperties.AddIfNotNull("FioPodp", properties["fioPodp"]);
            additionalPropertiesproperties.AddIfNotNull("ПрПодп", properties["prPodp"]);
            additionalPropertiesproperties.Add("IdFile", idFile);
            additionalPropertiesproperties.AddIfNotNull("BossName", properties["BossName"]);
            // Unlike BossName, an empty naimOrgUpPred is not added.
            additionalPropertiesproperties.AddIfNotNullOrEmpty("NaimOrgUpPred", properties["naimOrgUpPred"]);
            // Subclasses that call this method append their own entries after these.
            return additionalPropertiesproperties;
        }
    }
}
