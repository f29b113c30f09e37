/*
 * Turns a flat NameValueCollection of form properties into an FnsDocument. Typed fields such as
 * the reporting period, sender, tax payer and MRI code are read from fixed keys. Every key not in
 * the black list is copied into an ordered list of PropEntry extras, followed by a few renamed or
 * defaulted entries. The static GetDocument keeps no state, so calls are independent and the black
 * list is the only shared data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class FlashF4PropertiesGetter
    {
        /// <summary>
        /// Keys, matched case-insensitively, that are kept out of the generic copy into the extras.
        /// GetDocument either maps them to typed constructor arguments or re-adds them under
        /// another name, as AccountingYear becomes ReportingYear and IdFilePrefix becomes
        /// FilenamePrefix. Dropping a key from this list would make it appear twice.
        /// </summary>
        private static readonly string[] blackList = new[]
        {
            // А это для наглядности пусть будет
            "additionalPropertiesNames",

            // эти параметры перенесены в типизированные поля класса
            "FormName", "AccountingPeriodBegin", "AccountingPeriodEnd",
            "PayerName", "fioFl", "INN", "KPP", "КНД",
            "IsCorrective", 
            "senderInn", "senderKpp",
            "idPolFromIdFile", "mriCodeProvidedByForm", "MriCode", "TypeInf", "AccountingPeriodCode",
            "AccountingYear", "CorrectionNumber", "CorrectFileName", "IdFilePrefix", "naimOrgUpPred", "NaimOrgUpPred",
            "fioPred", "BossName",

            //Описание документа
            "AccountDescription", "AccountingPeriod", "IDPol", "PropertiesVersion",
            "PeriodCode", "VidDoc", "FormWithRepresentative", "RepresentativeName", "fioRuk", 

            // Properties of fnsDocTest
            "formName", "shortFormName", "knd", "prizVidDoc", "sender/inn", "sender/kpp", 
            "sender/fullName", "senderInside/fullName", "senderInside/inn", "senderInside/kpp", 
            "payer/inn", "payer/kpp", "payer/fio", "payer/fullName", "ifnsCode", "kodNo", "isXml",
            "mriCode", "mriCodeProvidedByForm", "infType", "periodBegin", "periodEnd", "gfv"
        };

        public static FnsDocument GetDocument(int gfv, string formName, string shortFormName, string knd,
                                       NameValueCollection properties)
        {
            DatePeriod reportingPeriod = null;
            long beginTicks;
            long endTicks;
            // Both bounds must parse as DateTime tick counts, otherwise the period stays null;
            // tick values outside the DateTime range make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            if (long.TryParse(properties["AccountingPeriodBegin"], out beginTicks) &&
                long.TryParse(properties["AccountingPeriodEnd"], out endTicks))
            {
                reportingPeriod = new DatePeriod(
                    new DateTime(beginTicks),
                    new DateTime(endTicks));
            }

            var idPolFromIdFile = properties["idPolFromIdFile"];
            var mriCode = properties["MriCode"];
            // The MRI code falls back to idPolFromIdFile only when MriCode is present but empty; a
            // missing (null) MriCode stays null.
            if (idPolFromIdFile != null && mriCode == string.Empty)
                mriCode = idPolFromIdFile;

            var senderKpp = properties["senderKpp"];
            var senderInn = properties["senderInn"];
            // A sender INN without a KPP gets an empty KPP, so the document never pairs a known
            // INN with a null KPP.
            if (senderKpp == null && senderInn != null)
                senderKpp = "";

            // PayerName wins; when it is absent fioFl serves as the name, and fioFl is also passed
            // separately as the person's full name.
            var payerName = properties["PayerName"] ?? properties["fioFl"];
            var taxPayer = new TaxPayer(payerName, properties["INN"], properties["KPP"], properties["fioFl"]);

            var rawAdditionalPropertiesproperties = new List<PropEntry>();
            rawAdditionalPropertiesproperties.Add("Gfv", gfv.ToString());
            var additionalPropertiesproperties = rawAdditionalPropertiesproperties;
            // Except also removes repeated keys and yields the rest in collection order, after the
            // Gfv entry added above.
            var excludedKeys = properties.AllKeys.Except(blackList, StringComparer.OrdinalIgnoreCase);

            foreach(var key in excludedKeys)
                additionalPropertiesproperties.AddIfNotNull(key, properties[key]);

            var periodCode = properties["PeriodCode"];
            // A missing PeriodCode or the value "0" becomes "34"; for example "21" is kept as is,
            // while "0" turns into "34".
            additionalPropertiesproperties.Add("ReportingPeriodCode", periodCode != "0" && periodCode != null ? periodCode : "34");
            additionalPropertiesproperties.AddIfNotNull("ReportingYear", properties["AccountingYear"]);
            // CorrectionNumber is always present, defaulting to "0" when the key is missing.
            additionalPropertiesproperties.Add("CorrectionNumber", properties["CorrectionNumber"] ?? "0");
            additionalPropertiesproperties.AddIfNotNull("FilenamePrefix", properties["IdFilePrefix"]);
            additionalPropertiesproperties.Add("ContentType", "xml");
            // Called with Add rather than AddIfNotNull, so a Filename entry is appended whatever
            // CorrectFileName holds, including nothing.
            additionalPropertiesproperties.Add("Filename",  properties["CorrectFileName"]);
            var representativeName = properties["fioPred"] ?? properties["naimOrgUpPred"];
            // fioPred is preferred over naimOrgUpPred; FormWithRepresentative is added only when
            // AddIfNotNullOrEmpty reports that the name was added.
            if(additionalPropertiesproperties.AddIfNotNullOrEmpty("RepresentativeName", representativeName))
                additionalPropertiesproperties.Add("FormWithRepresentative", "true");
            additionalPropertiesproperties.AddIfNotNull("BossName", properties["BossName"]);
            additionalPropertiesproperties.AddIfNotNull("NaimOrgUpPred", properties["naimOrgUpPred"]);

            // IsCorrective and mriCodeProvidedByForm count as true only for the exact lowercase
            // text "true", so "True" or "1" give a primary document and a false flag.
            return new FnsDocument(null,
                                   properties["FormName"] ?? formName,
                                   shortFormName,
                                   knd,
                                   properties["IsCorrective"] == "true" ? "корректирующий" : "первичный",
                                   reportingPeriod,
                                   senderInn,
                                   senderKpp,
                                   taxPayer,
                                   idPolFromIdFile,
                                   properties["mriCodeProvidedByForm"] == "true",
                                   mriCode,
                                   properties["TypeInf"],
                                   properties["КодНО"],
                                   additionalPropertiesproperties,
                                   gfv
                );
        }
    }
}
