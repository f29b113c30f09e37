/*
 * Two collectors read the same sender, head, accountant and representative requisites plus
 * reporting-period data: one from code-page-866 text through TextRequisiteReader, the other from
 * XML. The text collector matches the ИдФайл prefix against two regexes to get sender INN/KPP,
 * then combines them with the parsed year and ИдДок to build a file name. Both turn year, period
 * number and period flag into a readable description, tick-valued period bounds and a period code
 * through FnsHelperFormat3. The XML collector can then reparse the stream to add a payment-order
 * property, using the period ticks written during Collect.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using TelnoVik.LIT.DOM;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    internal class F3PropertiesCollector : BaseTxtPropertiesCollector
    {
        protected readonly PropertiesCollector.Helpers.FnsHelperFormat3 helper;
        /// <summary>
        /// Matches a 10-digit INN, one or more asterisks, then a 9-character KPP whose fifth and
        /// sixth characters may be lowercase hex letters, e.g. "1234567890**1234ab567..." gives inn
        /// 1234567890 and kpp 1234ab567.
        /// </summary>
        private static readonly Regex ulIdStart = new Regex(@"^(?<inn>\d{10})\*\**(?<kpp>\d{4}[0-9a-f]{2}\d{3}).*$");
        /// <summary>
        /// Matches a 12-digit INN followed by nine asterisks; no KPP is captured.
        /// </summary>
        private static readonly Regex flIdStart = new Regex(@"^(?<inn>\d{12})\*{9}.*$");

        public F3PropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
            : base(gfv, classificationSnapshot)
        {
            helper = new PropertiesCollector.Helpers.FnsHelperFormat3(gfv, classificationSnapshot);
        }

        protected override void Collect(TextRequisiteReader reader)
        {
            AddProperty("ИдФайл", reader.Read("ИдФайл"));
            // Must run before the Filename step below, which reads senderInn and senderKpp from
            // the collection.
            GetSenderRequisites(reader.Read("ИдФайл"));
            var vidDoc = reader.Read("ПризВидДок");
            var isCorrective = VidDocHelper.IsCorrective3Format(vidDoc);

            var nomCorr = reader.Read("НомерКорр");
            // Parsed as isCorrective ? (nomCorr ?? "0") : "0": a primary document gets "0", and a
            // corrective one gets its НомерКорр, or "0" when that is missing.
            AddProperty("CorrectionNumber", isCorrective ? nomCorr ?? "0" : "0");
            AddProperty("ContentType", "plain866");
            AddProperty("FilenamePrefix", "O");

            string year = reader.Read("ГодПериодОтч");
            int yearP;
            // An empty or non-numeric year leaves yearP at 0, and that 0 is still passed to the
            // file-name builder.
            int.TryParse(year, out yearP);
            string idDoc = reader.Read("ИдДок");

            string correctionNumber;
            string numParts;
            string totalParts;
            int numPartsI;
            helper.ParseIdDoc(idDoc, out correctionNumber, out numParts, out totalParts);
            // numPartsI is parsed from the correctionNumber output of ParseIdDoc, not from
            // numParts; unparsable text gives 0.
            int.TryParse(correctionNumber, out numPartsI);

            AddProperty("PayerName", reader.Read("НаимЮЛПол") ?? reader.Read("ФИО"));
            AddProperty("phoneOtpr", reader.Read("ТелОтпр"));
            AddProperty("emailOtpr", reader.Read("EmailОтпр"));
            AddProperty("dolzhnOtpr", reader.Read("ДолжнОтпр"));
            AddProperty("fioOtpr", GetReqValue(reader.Read("ФИООтпр")) ?? GetReqValue(reader.Read("ФИООтпрФЛ")));
            AddProperty("naimOtpr", reader.Read("НаимОтпрЮл"));

            // Руководитель
            AddProperty("ogrn", reader.Read("ОГРН"));
            AddProperty("innRuk", reader.Read("ИННРук"));
            AddProperty("phoneRuk", reader.Read("ТелСлужРук"));
            AddProperty("udLichnRuk", reader.Read("УдЛичнРук"));
            AddProperty("vidUdLichnRuk", reader.Read("ВыдУдЛичнРук"));
            AddProperty("dataUdLichnRuk", reader.Read("ДатаУдЛичнРук"));
            AddProperty("adrRukRf", reader.Read("АдрМЖРукРФ"));
            AddProperty("adrRukRez", reader.Read("АдрМЖРукРез"));

            // Бухгалтер
            AddProperty("fioBuh", GetReqValue(reader.Read("ФИОБух")));
            AddProperty("innBuh", reader.Read("ИННБух"));
            AddProperty("phoneBuh", reader.Read("ТелСлужБух"));
            AddProperty("udLichnBuh", reader.Read("УдЛичнБух"));
            AddProperty("vidUdLichnBuh", reader.Read("ВыдУдЛичнБух"));
            AddProperty("dataUdLichnBuh", reader.Read("ДатаУдЛичнБух"));
            AddProperty("adrBuhRf", reader.Read("АдрМЖБухРФ"));
            AddProperty("adrBuhRez", reader.Read("АдрМЖБухРез"));

            //  Упол. преставитель
            AddProperty("innUpPred", reader.Read("ИННУпПред"));
            AddProperty("phoneUpPred", reader.Read("ТелСлужУпПред"));
            AddProperty("udLichnUpPred", reader.Read("УдЛичнУпПред"));
            AddProperty("vidUdLichnUpPred", reader.Read("ВыдУдЛичнУпПред"));
            AddProperty("dataUdLichnUpPred", reader.Read("ДатаУдЛичнУпПред"));
            AddProperty("adrUpPredRf", reader.Read("АдрМЖУпПредРФ"));
            AddProperty("adrUpPredRez", reader.Read("АдрМЖУпПредРез"));

            var idPol = reader.Read("ИдПол");
            // Any exception from building the name is swallowed, leaving Filename absent;
            // CorrectFileName then reads null and is skipped too.
            try
            {
                AddProperty("Filename", FileName.GetFileName(idPol, null, properties["senderInn"], properties["senderKpp"], yearP, numPartsI));
                AddProperty("CorrectFileName", properties["Filename"]);
            }
            catch {}

            var repFio = GetReqValue(reader.Read("УпПред")) ?? GetReqValue(reader.Read("ФИОУпПред"));
            AddProperty("RepresentativeName", repFio);
            // The key is written only when a non-blank representative name was found; otherwise it
            // is absent rather than "false".
            if (repFio != null)
                AddProperty("FormWithRepresentative", "true");

            AddProperty("BossName", GetReqValue(reader.Read("ФИОРук")) ?? GetReqValue(reader.Read("ФИО")));

            AddProperty("IDDoc", idDoc);
            AddProperty("VidDoc", vidDoc);
            AddProperty("IsCorrective", isCorrective ? "true" : "false");

            AddReportProperties(vidDoc, year, reader.Read("НомерПериодОтч"), reader.Read("ПризПериодОтч"), nomCorr);

            AddProperty("ВерсПрог", reader.Read("ВерсПрог"));
            AddProperty("ВерсФорм", reader.Read("ВерсФорм"));
            AddProperty("IDPol", idPol);
            // INN prefers the ИННЮЛ requisite and falls back to ИННФЛ; KPP has no fallback.
            AddProperty("INN", reader.Read("ИННЮЛ") ?? reader.Read("ИННФЛ"));
            AddProperty("KPP", reader.Read("КППЮЛ"));
        }
        /// <summary>
        /// Returns the input unchanged unless it is null, empty or made only of commas and
        /// whitespace, in which case it returns null: "A,B" stays "A,B", while ",," (no entries)
        /// and " , " (only blank entries) give null.
        /// </summary>
        private static string GetReqValue(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            var reqValues = str.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (reqValues.Length == 0 || reqValues.All(s => string.IsNullOrEmpty(s) || s.Trim() == ""))
                return null;
            return str;
        }

        /// <summary>
        /// The 10-digit pattern is tried first and returns on success; when neither pattern
        /// matches, no sender keys are added.
        /// </summary>
        private void GetSenderRequisites(string idFile)
        {
            var match = ulIdStart.Match(idFile);
            if (match.Success)
            {
                AddProperty("senderInn", match.Groups["inn"].Value);
                AddProperty("senderKpp", match.Groups["kpp"].Value);
                return;
            }
            match = flIdStart.Match(idFile);
            if (match.Success)
            {
                AddProperty("senderInn", match.Groups["inn"].Value);
            }
        }

        /// <summary>
        /// Description, bounds and code all come from the same year, period and flag; the converted
        /// code is stored under both AccountingPeriodCode and ReportingPeriodCode.
        /// </summary>
        private void AddReportProperties(string vidDoc, string year, string period, string flagPeriod, string nomCorr)
        {
            string periodDescription = helper.BuildPeriodDescription(year, period, flagPeriod);
            AddReportDescription(year, periodDescription, vidDoc, nomCorr);

            DateTime periodBegin, periodEnd;
            helper.InitPeriods(classificationSnapshot, gfv, year, period, flagPeriod, out periodBegin, out periodEnd);
            // A bound equal to DateTime.MinValue counts as unset, and both must be set for either
            // to be stored. Values are DateTime ticks as decimal strings, the form
            // F3XmlPropertiesCollector parses back with long.TryParse.
            if (periodBegin != DateTime.MinValue && periodEnd != DateTime.MinValue)
            {
                AddProperty("AccountingPeriodBegin", periodBegin.Ticks.ToString());
                AddProperty("AccountingPeriodEnd", periodEnd.Ticks.ToString());
            }
            int convertValue = helper.F3ConvertToReportingPeriod(flagPeriod, period);
            AddProperty("AccountingPeriodCode", convertValue.ToString());
            AddProperty("ReportingPeriodCode", convertValue.ToString());
        }

        private void AddReportDescription(string year, string periodDescription, string призВидДок, string номерКорр)
        {
            AddProperty("AccountingPeriod", periodDescription);
            AddProperty("AccountingYear", year);

            var reportDescription = new StringBuilder();
            Form form = classificationSnapshot.Classification.GetForm(gfv);
            // The description is "код: " plus the form's КНД property, then the VidDocHelper text
            // for document kind and correction number, then the period description, appended in
            // that order.
            reportDescription.AppendFormat("код: {0}; ", form.Properties["КНД"]);
            reportDescription.Append(VidDocHelper.Build(призВидДок, номерКорр));
            reportDescription.Append(periodDescription);

            AddProperty("AccountDescription", reportDescription.ToString());
        }
    }
    /// <summary>
    /// XML variant of F3PropertiesCollector. It writes some keys before and some after the base
    /// Collect, and can append one payment-order property after the normal pass.
    /// </summary>
    internal class F3XmlPropertiesCollector : XmlPropertiesCollectorFormat3
    {
        protected readonly PropertiesCollector.Helpers.IPaymentOrderHelper paymentOrderHelper; 

        public F3XmlPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
            : base(gfv, classificationSnapshot)
        {
            helper = new PropertiesCollector.Helpers.FnsHelperFormat3(gfv, classificationSnapshot);
            paymentOrderHelper = new PropertiesCollector.Helpers.PaymentOrderHelper(gfv, classificationSnapshot);
        }

        public override System.Collections.Specialized.NameValueCollection GetProperties(System.IO.Stream file)
        {
            base.GetProperties(file);
            // NeedCollect decides from the properties already collected, so it has to run after
            // the base pass.
            if (paymentOrderHelper.NeedCollect(properties))
            {
                AddPaymentOrderProperties(file);
            }
            return properties;
        }

        protected void AddPaymentOrderProperties(System.IO.Stream stream)
        {
            // Rewinds and parses the whole document again into an XDocument for XPath queries,
            // separately from the requisite reader used in Collect.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            var doc = System.Xml.Linq.XDocument.Load(System.Xml.XmlReader.Create(stream));

            string reportingPeriodDescription;
            long periodBegin, periodEnd;
            // Uses the tick strings stored by AddReportProperties; if either is missing or not a
            // number, the period description passed on is null.
            if (long.TryParse(properties["AccountingPeriodBegin"], out periodBegin) && long.TryParse(properties["AccountingPeriodEnd"], out periodEnd))
            {
                reportingPeriodDescription = helper.PreparePeriod(periodBegin, periodEnd, true);
            }
            else
            {
                reportingPeriodDescription = null;
            }
            var date = doc.XPathSelectElement("/Файл/Реквизиты")
                              .Attribute("ДатаДок")?.Value;
            AddProperty(paymentOrderHelper.PropertyName, paymentOrderHelper.CollectProperty(doc, date, reportingPeriodDescription, properties["AccountingYear"], null));
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            AddProperty("ИдФайл", reader.Read("ИдФайл"));
            string repFio = GetReqValue(reader.Read("УпПред")) ?? GetReqValue(reader.Read("ФИОУпПред"));
            AddProperty("RepresentativeName", repFio);
            if (repFio != null)
                AddProperty("FormWithRepresentative", "true");

            AddProperty("BossName", GetReqValue(reader.Read("ФИОРук")) ?? GetReqValue(reader.Read("ФИО")));

            string vidDoc = reader.Read("ПризВидДок");
            var nomCorr = reader.Read("НомерКорр");
            // Unlike the text collector, this is the raw НомерКорр with no "0" default, so the key
            // is absent when the requisite is missing.
            AddProperty("CorrectionNumber", nomCorr);
            AddProperty("IDDoc", reader.Read("ИдДок"));
            AddProperty("VidDoc", vidDoc);
            AddProperty("IsCorrective", VidDocHelper.IsCorrective3Format(vidDoc) ? "true" : "false");

            // Keys written above take priority over the same keys written by the base class,
            // because AddProperty keeps the first value.
            base.Collect(reader);

            AddProperty("ContentType", "plain866");
            AddProperty("FilenamePrefix", "O");

            AddProperty("PayerName", reader.Read("НаимЮЛПол") ?? reader.Read("ФИО"));
            AddProperty("phoneOtpr", reader.Read("ТелОтпр"));
            AddProperty("emailOtpr", reader.Read("EmailОтпр"));
            AddProperty("dolzhnOtpr", reader.Read("ДолжнОтпр"));
            AddProperty("fioOtpr", GetReqValue(reader.Read("ФИООтпр")) ?? GetReqValue(reader.Read("ФИООтпрФЛ")));
            AddProperty("naimOtpr", reader.Read("НаимОтпрЮл"));

            // Руководитель
            AddProperty("ogrn", reader.Read("ОГРН"));
            AddProperty("innRuk", reader.Read("ИННРук"));
            AddProperty("phoneRuk", reader.Read("ТелСлужРук"));
            AddProperty("udLichnRuk", reader.Read("УдЛичнРук"));
            AddProperty("vidUdLichnRuk", reader.Read("ВыдУдЛичнРук"));
            AddProperty("dataUdLichnRuk", reader.Read("ДатаУдЛичнРук"));
            AddProperty("adrRukRf", reader.Read("АдрМЖРукРФ"));
            AddProperty("adrRukRez", reader.Read("АдрМЖРукРез"));

            // Бухгалтер
            AddProperty("fioBuh", GetReqValue(reader.Read("ФИОБух")));
            AddProperty("innBuh", reader.Read("ИННБух"));
            AddProperty("phoneBuh", reader.Read("ТелСлужБух"));
            AddProperty("udLichnBuh", reader.Read("УдЛичнБух"));
            AddProperty("vidUdLichnBuh", reader.Read("ВыдУдЛичнБух"));
            AddProperty("dataUdLichnBuh", reader.Read("ДатаУдЛичнБух"));
            AddProperty("adrBuhRf", reader.Read("АдрМЖБухРФ"));
            AddProperty("adrBuhRez", reader.Read("АдрМЖБухРез"));

            //  Упол. преставитель
            AddProperty("innUpPred", reader.Read("ИННУпПред"));
            AddProperty("phoneUpPred", reader.Read("ТелСлужУпПред"));
            AddProperty("udLichnUpPred", reader.Read("УдЛичнУпПред"));
            AddProperty("vidUdLichnUpPred", reader.Read("ВыдУдЛичнУпПред"));
            AddProperty("dataUdLichnUpPred", reader.Read("ДатаУдЛичнУпПред"));
            AddProperty("adrUpPredRf", reader.Read("АдрМЖУпПредРФ"));
            AddProperty("adrUpPredRez", reader.Read("АдрМЖУпПредРез"));

            AddReportProperties(vidDoc, reader.Read("ГодПериодОтч"), reader.Read("НомерПериодОтч"), reader.Read("ПризПериодОтч"), nomCorr);
        }

        private void AddReportProperties(string vidDoc, string year, string period, string flagPeriod, string nomCorr)
        {
            string periodDescription = helper.BuildPeriodDescription(year, period, flagPeriod);
            AddReportDescription(year, periodDescription, vidDoc, nomCorr);

            DateTime periodBegin, periodEnd;
            helper.InitPeriods(classificationSnapshot, gfv, year, period, flagPeriod, out periodBegin, out periodEnd);
            if (periodBegin != DateTime.MinValue && periodEnd != DateTime.MinValue)
            {
                AddProperty("AccountingPeriodBegin", periodBegin.Ticks.ToString());
                AddProperty("AccountingPeriodEnd", periodEnd.Ticks.ToString());
            }
            // Only AccountingPeriodCode is written here; unlike the text collector, this variant
            // does not add ReportingPeriodCode.
            AddProperty("AccountingPeriodCode", helper.F3ConvertToReportingPeriod(flagPeriod, period).ToString());
        }

        /// <summary>
        /// Same blank check as in F3PropertiesCollector: null for null, empty or
        /// comma-and-whitespace-only input, otherwise the input unchanged.
        /// </summary>
        private static string GetReqValue(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            var reqValues = str.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (reqValues.Length == 0 || reqValues.All(s => string.IsNullOrEmpty(s) || s.Trim() == ""))
                return null;
            return str;
        }
    }
}
