/*
 * Extends the F4 property extraction to documents that keep the correction number in НомКорр and
 * that come in a wider set of taxpayer layouts. When the classification data marks gfv as a
 * warrant, the constructor also loads the whole stream into an XmlDocument. The warrant branch of
 * GetAdditionalProperties queries that document with XPath for representative FIOs and authority
 * codes, and reads the other representative details through the requisite reader.
 * GetPropertiesForWarrant is replaced so that signer attributes and BossName depend on
 * classification checks. Helper methods format addresses and identity documents as comma-separated
 * strings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class PropertiesGetterF5 : PropertiesGetterF4
    {
        /// <summary>
        /// Null unless a content stream was given and gfv is a warrant form; the XPath block in
        /// GetAdditionalProperties checks it before use.
        /// </summary>
        private readonly XmlDocument document;

        public PropertiesGetterF5(IClassificationProvider classificationProvider, Stream content, int gfv,
                                  AbstractReportingPeriodReader pr)
            : base(classificationProvider, content, gfv, pr)
        {
            // Runs after the base constructor has already read ИдФайл from the same stream, which
            // is why the parser rewinds the stream first.
            document = ParseAsXmlIfSmall(content, gfv);
        }

        /// <summary>
        /// With a ready reader there is no stream to parse, so document stays null and the
        /// XPath-based warrant entries are skipped.
        /// </summary>
        public PropertiesGetterF5(IClassificationProvider classificationProvider, IRequisitesReader reader, int gfv, AbstractReportingPeriodReader pr) : base(classificationProvider, reader, gfv, pr)
        {
        }

        public override TaxPayer TaxPayer
        {
            get
            {
                // VAT 2015 attachments report no taxpayer at all; this is checked before any INN
                // lookup.
                if (classificationProvider.Snapshot.ClassificationTrash.IsNds2015Attachment(gfv))
                    return null;
                string inn = null;
                // Forms whose GF is 115900 take the taxpayer from the СвБанк node. Without a bank
                // INN they return an all-null TaxPayer instead of trying the other layouts.
                if (IdHelperCore.GetGF(gfv) == 115900)
                    return (inn = reader.Read("СвБанк@ИННБанк")) != null
                                ? new TaxPayer(reader.Read("СвБанк@НаимБанк"), inn, reader.Read("СвБанк@КППБанк"))
                                : new TaxPayer(null, null, null);
                // The remaining layouts are tried in a fixed order and the first INN found wins.
                // The organisation name falls back from НаимОрг to НаимЮЛ, and individual FIOs
                // fall back from the nested node to the bare one.
                if ((inn = reader.Read("НПЮЛ@ИННЮЛ")) != null)
                    return new TaxPayer(reader.Read("НПЮЛ@НаимОрг") ?? reader.Read("НПЮЛ@НаимЮЛ"), inn,
                                        reader.Read("НПЮЛ@КПП"));
                if ((inn = reader.Read("НПФЛ@ИННФЛ") ?? reader.Read("НПФЛ/ИННФЛ")) != null)
                    return new TaxPayer(GetFio("НПФЛ/ФИО") ?? GetFio("ФИО"), inn, null,
                                        GetFio("НПФЛ/ФИО") ?? GetFio("ФИО"));
                if ((inn = reader.Read("НПИП@ИННИП")) != null)
                    return new TaxPayer(GetFio("НПИП/ФИОИП") ?? GetFio("ФИОИП"), inn, null,
                                        GetFio("НПИП/ФИОИП") ?? GetFio("ФИОИП"));
                if ((inn = reader.Read("НПИП@ИННФЛ")) != null)
                    return new TaxPayer(GetFio("НПИП/ФИОИП") ?? GetFio("ФИОИП"), inn, null,
                                        GetFio("НПИП/ФИОИП") ?? GetFio("ФИОИП"));
                if ((inn = reader.Read("СведФЛ1@ИННФЛ")) != null)
                    return new TaxPayer(GetFio("ФИОФЛ"), inn, null, GetFio("ФИОФЛ"));
                if ((inn = reader.Read("СвПрУчЦБ@ИННЮЛ")) != null)
                    return new TaxPayer(reader.Read("СвПрУчЦБ@НаимОрг"), inn, reader.Read("СвПрУчЦБ@КПП"));

                //от приложений
                if ((inn = reader.Read("СвНП/СведЮЛ@ИННЮЛ")) != null)
                    return new TaxPayer(reader.Read("СвНП/СведЮЛ@НаимОрг"), inn, reader.Read("СвНП/СведЮЛ@КПП"));
                if ((inn = reader.Read("СвНП/СведИП@ИННИП")) != null)
                    return new TaxPayer(GetFio("СведИП/ФИОИП"), inn, null,
                                        GetFio("СведИП/ФИОИП"));
                if ((inn = reader.Read("СвНП/СведИП@ИННФЛ")) != null)
                    return new TaxPayer(GetFio("СведИП/ФИОИП"), inn, null,
                                        GetFio("СведИП/ФИОИП"));
                if ((inn = reader.Read("СведЮЛ@ИННЮЛ")) != null)
                    return new TaxPayer(reader.Read("СведЮЛ@НаимОрг"), inn,
                                        reader.Read("СведЮЛ@КПП"));
                if ((inn = reader.Read("СведИП@ИННИП")) != null)
                    return new TaxPayer(GetFio("ФИОИП"), inn, null, GetFio("ФИОИП"));
                if ((inn = reader.Read("СвНП@ИННЮЛ")) != null)
                    return new TaxPayer(reader.Read("СвНП@НаимОрг"), inn,
                                        reader.Read("СвНП@КПП"));
                if ((inn = reader.Read("ИННФЛ")) != null)
                    return new TaxPayer(GetFio("СвНП/ФИО"), inn, null, GetFio("СвНП/ФИО"));
                if ((inn = reader.Read("ИННФЛ")) != null)
                    return new TaxPayer(GetFio("СвНП/ФИО"), inn, null, GetFio("СвНП/ФИО"));
                if ((inn = reader.Read("ИННИП")) != null)
                    return new TaxPayer(GetFio("ФИОИП"), inn, null, GetFio("ФИОИП"));

                // When no layout matches, an empty TaxPayer is returned instead of the exception
                // F4 throws.
                return new TaxPayer(null, null, null);
            }
        }

        /// <summary>
        /// Points PrizVidDoc and the CorrectionNumber entry at the НомКорр element.
        /// </summary>
        protected override string PrizVidDocName => "НомКорр";

        private XmlDocument ParseAsXmlIfSmall(Stream content, int gfv1)
        {
            var classificationTrash = classificationProvider.Snapshot.ClassificationTrash;
            // Only warrant forms are parsed; for other forms the stream is left untouched and null
            // is returned.
            if (!classificationTrash.IsSomeWarrant(gfv1)) return null;
            // The position is saved and restored so the caller's stream stays where it was, while
            // Load reads the full document from offset 0.
            long position = content.Position;
            content.Position = 0;
            // A null XmlResolver keeps XmlDocument from fetching external DTDs or entities that
            // the input references.
            var result = new XmlDocument {XmlResolver = null};
            result.Load(content);
            content.Position = position;
            return result;
        }

        protected override HashSet<PropEntry> GetAdditionalProperties()
        {
            // The base set is built first, and through virtual dispatch this also runs this
            // class's GetPropertiesForWarrant.
            var entries = base.GetAdditionalProperties();
            var classificationTrash = classificationProvider.Snapshot.ClassificationTrash;
            // Bank notifications name the signer under ФИООтвБанк, falling back to ФИОРукБанк;
            // other forms use Подписант/ФИО.
            string isFioPodp =
                    classificationTrash.IsNotificationBank(gfv)
                        ?
                        GetFio("Подписант/ФИООтвБанк") ?? GetFio("Подписант/ФИОРукБанк")
                        :
                        GetFio("Подписант/ФИО");
            if (isFioPodp != null)
                entries.Add(new PropEntry("FioPodp", isFioPodp));
            // Outside warrants, NaimOrgUpPred comes from the signer's representative node; for
            // warrants the branch below reads it from СвОрг instead, so only one of the two
            // sources is used.
            if (!classificationTrash.IsSomeWarrant(gfv))
            {
                var naimOrg = reader.Read("Подписант/СвПред@НаимОрг");

                if (!string.IsNullOrEmpty(naimOrg))
                    entries.Add(new PropEntry("NaimOrgUpPred", naimOrg));
            }
            entries.AddIfSignificant(new PropEntry("okved", reader.Read("СвНП@ОКВЭД")));
            entries.AddIfSignificant(new PropEntry("phone", reader.Read("Тлф")));
            entries.AddIfSignificant(new PropEntry("naimDocUpPred", reader.Read("Подписант/СвПред@НаимДок")));

            // Both conditions are needed because document is also null for reader-built instances.
            if (document != null && classificationTrash.IsSomeWarrant(gfv))
            {
                // SelectSingleNode returns null when the path is absent; the cast passes null
                // through, GetFioFromXml returns null and the entry is skipped.
                var upFio = GetFioFromXml((XmlElement)document.SelectSingleNode(@"/Файл/Документ/СвУпПред/СвПред/СведФизЛ/ФИО"));
                if (!string.IsNullOrEmpty(upFio))
                    entries.Add(new PropEntry("UpPredFio", upFio));
                var svPredstFio = GetFioFromXml((XmlElement)document.SelectSingleNode("/Файл/Документ/СвПредст/НПФЛ/ФИО"));
                if (!string.IsNullOrEmpty(svPredstFio))
                    entries.Add(new PropEntry("SvPredstFio", svPredstFio));
                // The represented party's INN is the organisation's if present, otherwise the
                // individual's.
                var svPredstInn = reader.Read("НПЮЛ@ИННЮЛ") ?? reader.Read("НПФЛ@ИННФЛ");
                if (!string.IsNullOrEmpty(svPredstInn))
                    entries.Add(new PropEntry("SvPredstInn", svPredstInn));
                var naimOrgUpPred = reader.Read("СвОрг@НаимОрг");
                if (!string.IsNullOrEmpty(naimOrgUpPred))
                    entries.Add(new PropEntry("NaimOrgUpPred", naimOrgUpPred));
                // Each non-empty ПрОблПолн element becomes a flag key made by appending its text,
                // with the value "1": text "2" yields the key "ПрОблПолн2". Empty elements are
                // ignored.
                var prOblPoln = document.SelectNodes(@"/Файл/Документ/СвУпПред/ПрОблПолн");
                if (prOblPoln != null)
                    foreach (var str in prOblPoln
                        .Cast<XmlElement>()
                        .Where(element => !string.IsNullOrEmpty(element.InnerText))
                        .Select(element => "ПрОблПолн" + element.InnerText))
                        entries.Add(new PropEntry(str, "1"));
                entries.AddIfSignificant(new PropEntry("svPredstOgrn", reader.Read("НПЮЛ@ОГРН")));
                entries.AddIfSignificant(new PropEntry("svPredstOgrnIp", reader.Read("НПФЛ@ОГРНИП")));
                // The address is read from the organisation node first, then from the individual
                // node; ReadAddress returns null when a node has no region code.
                entries.AddIfSignificant(new PropEntry("svPredstAdrRf", ReadAddress("НПЮЛ/АдрРФ") ?? ReadAddress("НПФЛ/АдрРФ")));
                entries.AddIfSignificant(new PropEntry("svRukOrgInn", reader.Read("СвРукОрг@ИННФЛ")));
                entries.AddIfSignificant(new PropEntry("svPredSvFlInn", reader.Read("СведФизЛ@ИННФЛ")));
                entries.AddIfSignificant(new PropEntry("svPredstGrazhd", reader.Read("НПФЛ@Гражданство")));
                entries.AddIfSignificant(new PropEntry("svPredstDataRozhd", reader.Read("НПФЛ@ДатаРожд")));
                entries.AddIfSignificant(new PropEntry("svPredstRukFio", GetFio("СвРукОрг/ФИО")));
                entries.AddIfSignificant(new PropEntry("svPredSvFlAdrRf", ReadAddress("СведФизЛ/АдрРФ")));
                entries.AddIfSignificant(new PropEntry("svPredSvFlUdLichn", ReadUdLichn("СведФизЛ/УдЛичн")));
                entries.AddIfSignificant(new PropEntry("svPredstUdLichn", ReadUdLichn("НПФЛ/УдЛичн")));
                entries.AddIfSignificant(new PropEntry("svPredSvFlUdLichnDataDok", reader.Read("СведФизЛ/УдЛичн@ДатаДок")));
                entries.AddIfSignificant(new PropEntry("svPredSvFlUdLichnVydDok", reader.Read("СведФизЛ/УдЛичн@ВыдДок")));
                entries.AddIfSignificant(new PropEntry("svPredstUdLichnDataDok", reader.Read("НПФЛ/УдЛичн@ДатаДок")));
                entries.AddIfSignificant(new PropEntry("svPredstUdLichnVydDoc", reader.Read("НПФЛ/УдЛичн@ВыдДок")));
                entries.AddIfSignificant(new PropEntry("svPredstUdLichnKodVydDoc", reader.Read("НПФЛ/УдЛичн@КодВыдДок")));
                entries.AddIfSignificant(new PropEntry("svPredSvFlUdLichnKodVydDoc", reader.Read("СведФизЛ/УдЛичн@КодВыдДок")));
                entries.AddIfSignificant(new PropEntry("svPredSvFlDataRozhd", reader.Read("СвПред/СведФизЛ@ДатаРожд")));
            }
            return entries;
        }

        private string GetFioFromXml(XmlElement fioElement)
        {
            if (fioElement == null)
                return null;
            // GetAttribute returns an empty string for a missing attribute, so this method never
            // sees null parts.
            var surname = fioElement.GetAttribute("Фамилия");
            var firstName = fioElement.GetAttribute("Имя");
            var patronymic = fioElement.GetAttribute("Отчество");
            // The patronymic adds a separating space only when it is non-empty. Surname "Иванов"
            // and first name "Иван" with no patronymic give "Иванов Иван", and an element with no
            // attributes gives an empty string, which callers skip.
            return ($"{surname} {firstName}" +
                   (!string.IsNullOrEmpty(patronymic) ? " " + patronymic : patronymic))
                       .Trim();
        }

        protected override void GetPropertiesForWarrant(HashSet<PropEntry> entries)
        {
            var classificationTrash = classificationProvider.Snapshot.ClassificationTrash;
            // The signer attribute falls back from ПрПодп to ПрПодпУП. That value is stored as the
            // ПрПодп entry and also drives both classification decisions below.
            var readPrPodp = reader.Read("ПрПодп") ?? reader.Read("ПрПодпУП");
            if (!string.IsNullOrEmpty(readPrPodp))
                entries.Add(new PropEntry("ПрПодп", readPrPodp));
            if (DocumentsFactory.FormWithRepresentative(classificationTrash, gfv, readPrPodp))
                entries.Add(new PropEntry("FormWithRepresentative", "true"));

            // BossName is added only outside VAT declarations and 2015 VAT attachments, and only
            // when the classification data says this gfv and signer code need it. The name is the
            // first FIO found in the listed order.
            if (!classificationTrash.IsNdsDeclaration(gfv) && !classificationTrash.IsNds2015Attachment(gfv) && classificationTrash.NeedBossName(gfv, readPrPodp))
                entries.Add(new PropEntry("BossName", GetFio("Подписант/ФИО") ?? GetFio("НПЮЛ/ФИО") ?? GetFio("НПФЛ/ФИО")
                    ?? GetFio("СведФЛ1/ФИОФЛ") ?? GetFio("НПФЛ3/ФИОФЛ")));
        }

        protected string ReadAddress(string nodeName)
        {
            // The region code gates the whole address; when it is present, all nine fields are
            // read and formatted by GetAddress.
            return reader.Read($"{nodeName}@КодРегион") != null
                       ?
                           GetAddress(reader.Read(nodeName + "@КодРегион"), reader.Read(nodeName + "@Индекс"),
                                      reader.Read(nodeName + "@Район"), reader.Read(nodeName + "@Город"),
                                      reader.Read(nodeName + "@НаселПункт"), reader.Read(nodeName + "@Улица"),
                                      reader.Read(nodeName + "@Дом"), reader.Read(nodeName + "@Корпус"),
                                      reader.Read(nodeName + "@Кварт"))
                       : null;
        }

        protected string GetAddress(string code, string index, string district, string city, string locality, string street, string house, string housing,
                                    string flat)
        {
            if (code == null)
                return null;
            // Fields are joined in a fixed order behind a constant first field, and missing parts
            // stay as empty slots so positions remain stable. For example, code "77" and index
            // "101000" alone give "643,101000,77,,,,,,,".
            return "643,"
                   + index + ","
                   + code + ","
                   + district + ","
                   + city + ","
                   + locality + ","
                   + street + ","
                   + house + ","
                   + housing + ","
                   + flat;
        }

        protected string ReadUdLichn(string nodeName)
        {
            var codVidDoc = reader.Read(nodeName + "@КодВидДок");
            var serNomDoc = reader.Read(nodeName + "@СерНомДок");
            return GetUdLichn(codVidDoc, serNomDoc);
        }

        protected string GetUdLichn(string code, string number)
        {
            // Null only when both the type code and the number are missing; code "21" without a
            // number gives "21,".
            return code == null && number == null ? null : code + "," + number;
        }
    }
}
