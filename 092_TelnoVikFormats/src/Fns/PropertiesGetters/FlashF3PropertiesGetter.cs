/*
 * Builds an FnsDocument for an F3-style form from a NameValueCollection. The injected
 * classification trash is consulted only to decide mriCodeProvidedByForm from the gfv's content
 * type. Core fields go straight into the document's named arguments. GetAdditionalProperties first
 * passes through every non-blacklisted key and then appends derived entries. Because the blacklist
 * covers each derived key case-insensitively, passed-through values cannot shadow the derived
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using TelnoVik.Formats;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using Kontur.FormsClassification.Trash;

namespace TelnoVik.Formats.Fns.PropertiesGetters   
{
    public class FlashF3PropertiesGetter
    {
        /// <summary>
        /// GetDocument calls GetContentType on this dependency, so a null value fails there rather
        /// than here.
        /// </summary>
        public FlashF3PropertiesGetter(IClassificationTrash classificationTrash)
        {
            this.classificationTrash = classificationTrash;
        }

        public FnsDocument GetDocument(int gfv, string formName, string shortFormName, string knd, NameValueCollection properties)
        {
            DatePeriod accountingPeriod = null;
            long begin, end;
            // Bounds are DateTime ticks; the period stays null unless both parse.
            if (long.TryParse(properties["AccountingPeriodBegin"], out begin) && long.TryParse(properties["AccountingPeriodEnd"], out end))
                accountingPeriod = new DatePeriod(new DateTime(begin), new DateTime(end));
            var senderInn = properties["senderInn"];
            var senderKpp = properties["senderKpp"];
            var payerInn = properties["INN"];
            var payerKpp = properties["KPP"];
            var payerName = properties["PayerName"];
            // A non-empty KPP yields a payer with a null fourth argument. Without a KPP, the payer
            // name is passed as both first and fourth argument.
            var payer = !string.IsNullOrEmpty(payerKpp) ? 
                new TaxPayer(payerName, payerInn, payerKpp, null) : 
                new TaxPayer(payerName, payerInn, null, payerName);
            // The same IDPol value is used as both ifnsCode and kodNo.
            var idPol = properties["IDPol"];
            // The document is marked corrective only when IsCorrective is exactly "true"; any
            // other value or absence gives "первичный". The document receives a null
            // classification trash and a null mriCode.
            return new FnsDocument(
                classificationTrash: null,
                formName: properties["FormName"] ?? formName,
                shortFormName: shortFormName,
                knd: knd,
                prizVidDoc: properties["IsCorrective"] == "true" ? "корректирующий" : "первичный",
                reportingPeriod: accountingPeriod,
                senderInn: senderInn,
                senderKpp: senderKpp,
                taxPayer: payer,
                ifnsCode: idPol,
                mriCodeProvidedByForm: classificationTrash.GetContentType(gfv) == ContentType.Descriptive,
                mriCode : null,
                infType : properties["TypeInf"],
                kodNo: idPol,
                additionalProperties: GetAdditionalProperties(gfv, properties),
                gfv:gfv);
        }

        /// <summary>
        /// The Gfv entry is added first; since "gfv" is blacklisted case-insensitively, no
        /// passed-through key can collide with it.
        /// </summary>
        private List<PropEntry> GetAdditionalProperties(int gfv, NameValueCollection properties)
        {
            var result = new List<PropEntry>();
            result.Add("Gfv", gfv.ToString());
            // OrdinalIgnoreCase matching drops keys such as "idfile" too, and keys with null
            // values are skipped.
            foreach (var key in properties.AllKeys.Except(blackList, StringComparer.OrdinalIgnoreCase))
                result.AddIfNotNull(key, properties[key]);
            result.Add("IdFile", properties["ИдФайл"]);
            var accountingPeriodCode = properties["AccountingPeriodCode"];
            // A missing code and "0" both become "34".
            result.Add("ReportingPeriodCode", (accountingPeriodCode == "0" || accountingPeriodCode == null) ? "34" : accountingPeriodCode);
            // CorrectionNumber defaults to "0" when absent.
            result.Add("CorrectionNumber", properties["CorrectionNumber"] ?? "0");
            // Unlike the conditional adds, ContentType and Filename are stored even when their
            // source is missing, with a null value.
            result.Add("ContentType", properties["ContentType"]);
            result.AddIfNotNull("FilenamePrefix", properties["FilenamePrefix"]);
            result.Add("Filename", properties["CorrectFileName"]);
            result.AddIfNotNull("ReportingYear", properties["AccountingYear"]);
            // The FormWithRepresentative flag appears only when a non-empty RepresentativeName was
            // actually added.
            if (result.AddIfNotNullOrEmpty("RepresentativeName", properties["RepresentativeName"]))
                result.Add("FormWithRepresentative", "true");
            result.AddIfNotNull("BossName", properties["BossName"]);

            return result;
        }

        /// <summary>
        /// Shared by all instances; holds every key the method re-adds under its own name, plus
        /// keys consumed by GetDocument.
        /// </summary>
        private static readonly string[] blackList = new string[]
            {
                "additionalPropertiesNames",
               "PropertiesVersion",
               "FormName",
               "NaimUl",
               "ИдФайл",
               "IDDoc",
               "VidDoc",
               "IsCorrective",
               "AccountingPeriod",
               "AccountingYear",
               "AccountDescription",
               "AccountingPeriodBegin",
               "AccountingPeriodEnd",
               "AccountingPeriodCode",
               "ВерсПрог",
               "ВерсФорм",
               "IDPol",
               "INN",
               "KPP",
               "IdFile",
               "TypeInf",
               "senderInn",
               "senderKpp",
               "payerInn",
               "payerKpp",
               "CorrectionNumber",
               "ContentType",
               "FilenamePrefix",
               "Filename",
               "ReportingPeriodCode",
               "PeriodCode",
               "CorrectFileName",
               "RepresentativeName",
               "FormWithRepresentative",
               "ReportingYear",
               "BossName",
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

        /// <summary>
        /// Assigned once in the constructor and read only for the content-type check.
        /// </summary>
        private readonly IClassificationTrash classificationTrash;
    }
}
