/*
 * Extracts routing and display properties from a tax-form document through an IRequisitesReader,
 * which answers path queries such as "НПЮЛ@ИННЮЛ" with a string or null.
 * PropertiesGetterInitializer holds the reader, the gfv form code and the reporting-period reader,
 * and its stream constructor wraps the content in an FnsRequisiteReader. PropertiesGetterF4
 * computes TaxPayer, period, sender and correction data on demand. It builds the additional
 * property set once and caches it on first access. GetAdditionalProperties calls the virtual
 * GetPropertiesForWarrant hook in the middle, so subclasses can change the signer and
 * representative entries while keeping the rest.
 */
using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Trash;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;
using TelnoVik.Formats.Fns.RequisiteReaders;
using TelnoVik.Formats.Fns.Tools;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    /// <summary>
    /// Shared base that only stores the three collaborators; the getters below read the document
    /// through reader, and gfv is passed unchanged to the period reader and the classification
    /// helpers.
    /// </summary>
    public abstract class PropertiesGetterInitializer
    {
        protected int gfv;
        protected IRequisitesReader reader;
        protected AbstractReportingPeriodReader reportingPeriodReader;

        public PropertiesGetterInitializer(IRequisitesReader reader, int gfv, AbstractReportingPeriodReader reportingPeriodReader)
        {
            this.reader = reader;
            this.gfv = gfv;
            this.reportingPeriodReader = reportingPeriodReader;
        }

        /// <summary>
        /// Builds the requisite reader from the raw stream, passing gfv both to that reader and to
        /// the stored field.
        /// </summary>
        public PropertiesGetterInitializer(Stream content, int gfv, AbstractReportingPeriodReader reportingPeriodReader, IClassificationTrash classificationTrash)
            : this(new FnsRequisiteReader(content, classificationTrash, gfv), gfv, reportingPeriodReader)
        {
        }
    }

    public class PropertiesGetterF4 : PropertiesGetterInitializer, IPropertiesGetter
    {
        protected readonly IClassificationProvider classificationProvider;
        protected readonly string idFile;
        protected readonly IdFile ParsedIdFile;
        /// <summary>
        /// Lazy cache behind AdditionalProperties: it stays null until the first read and is reused
        /// on later reads.
        /// </summary>
        protected HashSet<PropEntry> additionalProperties;

        public PropertiesGetterF4(
            IClassificationProvider classificationProvider, Stream content, int gfv,
            AbstractReportingPeriodReader pr)
            : base(content, gfv, pr, classificationProvider.Snapshot.ClassificationTrash)
        {
            this.classificationProvider = classificationProvider;

            // ИдФайл is read eagerly because it feeds the IdFile and Filename entries and the
            // parsed sender and inspection codes. The TryParse result is ignored, and the members
            // below treat a null ParsedIdFile as not parsed.
            idFile = reader.Read("ИдФайл");
            IdFile.TryParse(idFile, out var parsedIdFile);
            ParsedIdFile = parsedIdFile;
        }

        /// <summary>
        /// Reader-based constructor: idFile and ParsedIdFile are never assigned here, so they stay
        /// null. SenderInn, MriCode and IfnsCode then return null, SenderKpp returns "", and the
        /// Filename entry becomes ".xml".
        /// </summary>
        public PropertiesGetterF4(IClassificationProvider classificationProvider, IRequisitesReader reader, int gfv, AbstractReportingPeriodReader pr)
            : base(reader, gfv, pr)
        {
            this.classificationProvider = classificationProvider;
        }

        protected virtual string PrizVidDocName => "ВидДок";

        public virtual string PrizVidDoc
        {
            get
            {
                // A subclass may override PrizVidDocName with null to report no document kind; the
                // result is then an empty string instead of a reader lookup.
                if (PrizVidDocName == null) return "";
                // Any nonzero integer counts as corrective: "0", a missing value or non-numeric
                // text give "первичный", while "1" or "3" give "корректирующий".
                return IsCorrective(reader.Read(PrizVidDocName)) ? "корректирующий" : "первичный";
            }
        }

        public string SenderInn => ParsedIdFile != null ? ParsedIdFile.SenderInn : null;

        public string SenderKpp => ParsedIdFile != null ? ParsedIdFile.SenderKpp : "";

        public IEnumerable<PropEntry> AdditionalProperties => additionalProperties ?? (additionalProperties = GetAdditionalProperties());

        public virtual TaxPayer TaxPayer
        {
            get
            {
                string inn = null;
                // Taxpayer kinds are tried in order and the first INN found wins: legal entity,
                // individual entrepreneur, individual, then a bare ИННФЛ. Entrepreneurs and
                // individuals get no KPP, and their FIO is passed both as the name and as the
                // fourth argument.
                if ((inn = reader.Read("НПЮЛ@ИННЮЛ")) != null)
                    return new TaxPayer(reader.Read("НПЮЛ@НаимОрг"), inn, reader.Read("НПЮЛ@КПП"));
                if ((inn = reader.Read("НПИП@ИННИП")) != null)
                    return new TaxPayer(GetFio("ФИОИП"), inn, null, GetFio("ФИОИП"));
                if ((inn = reader.Read("НПФЛ@ИННФЛ")) != null)
                    return new TaxPayer(GetFio("ФИОФЛ"), inn, null, GetFio("ФИОФЛ"));
                if ((inn = reader.Read("ИННФЛ")) != null)
                    // приложения к налоговым декларациям по ндфл;
                    return new TaxPayer(GetFio("ФИОФЛ"), inn, null, GetFio("ФИОФЛ"));

                // If no INN is recognised, this getter throws instead of returning an empty
                // TaxPayer as PropertiesGetterF5 does.
                throw new DocumentFormatException("Не удалось определить информацию о налогоплательщике");
            }
        }

        /// <summary>
        /// Recomputed through the reporting-period reader on every access; nothing is cached.
        /// </summary>
        public DatePeriod ReportingPeriod => reportingPeriodReader.Read(reader, classificationProvider.Snapshot, gfv);

        public string MriCode => ParsedIdFile != null ? ParsedIdFile.MriCode : null;

        public string IfnsCode => ParsedIdFile != null ? ParsedIdFile.IfnsCode : null;

        public string KodNo => reader.Read("КодНО");

        protected string GetFio(string nodeName)
        {
            var surname = reader.Read($"{nodeName}@Фамилия");
            var firstName = reader.Read($"{nodeName}@Имя");
            var patronymic = reader.Read($"{nodeName}@Отчество");
            // Joins the three parts with single spaces and trims the ends. With only the surname
            // "Петров" the result is "Петров", while a missing first name between the other two
            // leaves two inner spaces.
            var result = $"{surname} {firstName} {patronymic}".Trim();
            // Null is returned only when all three parts are absent, which lets callers chain
            // alternative nodes with ??.
            return surname != null || firstName != null || patronymic != null ?
                   result : null;
        }

        protected virtual void GetPropertiesForWarrant(HashSet<PropEntry> entries)
        {
            // The representative is a person's FIO if one is present, otherwise the organisation
            // name; either one marks the form as filed with a representative.
            var fioRepresentative = GetFio("СвПред/ФИОПред") ?? reader.Read("СвПред/НаимОргПред");
            if (!string.IsNullOrEmpty(fioRepresentative))
            {
                entries.Add(new PropEntry("RepresentativeName", fioRepresentative));
                entries.Add(new PropEntry("FormWithRepresentative", "true"));
            }
            // BossName takes the first FIO found among these head-of-organisation and taxpayer
            // nodes, in this order. It is added even when all of them are missing, and then
            // carries a null value.
            string representantOfOrganisation1 = GetFio("СвРукОрг")
                                                ?? GetFio("СведРукОрг")
                                                ?? GetFio("НПФЛ/ФИОФЛ")
                                                ?? GetFio("СведФЛ1/ФИОФЛ")
                                                ?? GetFio("НПФЛ3/ФИОФЛ")
                                                ?? GetFio("НПИП/ФИОИП")
                                                ?? GetFio("ФИОИП")
                                                ?? GetFio("ФИОФЛ");
            entries.Add(new PropEntry("BossName", representantOfOrganisation1));
            if (!string.IsNullOrEmpty(reader.Read("СвПред/НаимОргПред")))
                entries.Add(new PropEntry("NaimOrgUpPred", reader.Read("СвПред/НаимОргПред")));
        }

        protected virtual HashSet<PropEntry> GetAdditionalProperties()
        {
            // A missing year becomes 0 through GetValueOrDefault, and year 0 suppresses the
            // ReportingYear entry below.
            int year = reportingPeriodReader.GetYear(reader, classificationProvider.Snapshot, gfv).GetValueOrDefault();

            var entries = new HashSet<PropEntry>
                {
                    new PropEntry("IdFile", idFile),
                    new PropEntry("ReportingPeriodCode", reportingPeriodReader.ReportingPeriodCode.ToString("D"))
                };
            if (year != 0)
                entries.Add(new PropEntry("ReportingYear", year.ToString()));
            if (PrizVidDocName != null)
                entries.Add(new PropEntry("CorrectionNumber", reader.Read(PrizVidDocName) ?? "0"));
            if (ParsedIdFile != null)
                entries.Add(new PropEntry("FilenamePrefix", ParsedIdFile.Prefix));
            entries.Add(new PropEntry("ContentType", "xml"));
            entries.Add(new PropEntry("Filename", $"{idFile}.xml"));
            entries.Add(new PropEntry("IsLikvidation", IsLikvidation() ? "true" : "false"));

            // Virtual hook: a subclass override runs here, before the sender contact entries are
            // added.
            GetPropertiesForWarrant(entries);
            entries.AddIfSignificant(new PropEntry("dolzhnOtpr", reader.Read("ИдОтпр@ДолжОтв")));
            entries.AddIfSignificant(new PropEntry("phone", reader.Read("ИдОтпр@Тлф")));
            entries.AddIfSignificant(new PropEntry("email", reader.Read("ИдОтпр@E-mail")));
            entries.AddIfSignificant(new PropEntry("fioOtpr", GetFio("ИдОтпр/ФИООтв")));
            entries.AddIfSignificant(new PropEntry("naimDocUpPred", reader.Read("СвПред@НаимДокПред")));
            return entries;
        }

        protected bool IsLikvidation()
        {
            int periodCode = reportingPeriodReader.ReportingPeriodCode;
            var snapshot = classificationProvider.Snapshot;
            // The period code is passed to the classification helper as its decimal string.
            return snapshot.PeriodCodesHelper.IsLiquidation(gfv, periodCode.ToString());
        }

        protected static bool IsCorrective(string vidDocStr)
        {
            return int.TryParse(vidDocStr, out int vidDoc) && vidDoc != 0;
        }
    }
}
