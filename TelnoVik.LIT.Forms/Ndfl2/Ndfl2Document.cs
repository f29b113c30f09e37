/*
 * Reads a 2-NDFL XML file into flat properties: the file id and parts cut from it, the number of
 * Документ elements, the reporting year and form, the correction number, and the tax agent as a
 * company or a person. Elements and attributes are matched by local name only, so namespaces do
 * not matter. Missing nodes leave properties null or zero instead of throwing; only a document
 * without a root raises FormatException here.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TelnoVik.LIT.Forms.Ndfl2
{
    /// <summary>
    /// A 2-NDFL file of the XML formats before variant 3: the "Файл" element with its id, and one
    /// "Документ" a certificate, each naming the tax agent (a company "СвНАЮЛ" or a person
    /// "СвНАФЛ") and the reporting year.
    /// </summary>
    public class Ndfl2Document
    {
        public Ndfl2Document(Stream content)
        {
            var root = XDocument.Load(content).Root ?? throw new FormatException("2-NDFL file has no root element");
            IdFile = Attr(root, "ИдФайл");
            // Only direct children of the root named Документ are counted for RecordCount; the
            // first one supplies fallback values below.
            var documents = root.Elements().Where(e => e.Name.LocalName == "Документ").ToList();
            RecordCount = documents.Count;
            var first = documents.FirstOrDefault();
            // Requisites come from a root-level СвРекв when present, otherwise from the first
            // Документ; both are null when the file has neither.
            var requisites = root.Elements().FirstOrDefault(e => e.Name.LocalName == "СвРекв") ?? first;

            // The file id reads "NO_NDFL2_{receiver}_{sender}_{yyyyMMdd}_{guid}".
            var idParts = (IdFile ?? "").Split('_');
            // КодНО of the first document wins, otherwise the third id part is used; e.g.
            // "NO_NDFL2_A_B_D_G" splits into six parts, giving IdPol "A" and DocId "G", with "D"
            // parsed as the date.
            IdPol = Attr(first, "КодНО") ?? (idParts.Length > 2 ? idParts[2] : null);
            DocId = idParts.Length > 5 ? idParts[5] : null;
            // A missing or unparsable date part leaves FileCreationDate at DateTime.MinValue.
            if (idParts.Length > 4 && DateTime.TryParseExact(idParts[4], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var created))
                FileCreationDate = created;

            // A missing or non-numeric year leaves year at 0, so ReportingYear is 0 and Ndfl2Form
            // sets no period dates.
            int.TryParse(Attr(requisites, "ОтчетГод") ?? Attr(first, "ОтчетГод"), out var year);
            ReportingYear = year;
            CorrectionType = Attr(first, "НомКорр");
            // The kind comes from ПризнакФ on the requisites, otherwise from Признак on the first
            // document.
            Form = new Ndfl2Form(Attr(requisites, "ПризнакФ") ?? Attr(first, "Признак"), year);

            // Descendants searches at any depth, and the first СвНАЮЛ or СвЮЛ found wins; without
            // either, CorporatePerson stays null.
            var agent = requisites?.Descendants().FirstOrDefault(e => e.Name.LocalName == "СвНАЮЛ" || e.Name.LocalName == "СвЮЛ");
            if (agent != null)
                CorporatePerson = new CorporatePerson(Attr(agent, "ИННЮЛ"), Attr(agent, "КПП"), Attr(agent, "НаимОрг"));
            // The company and person blocks are read independently, so both properties are filled
            // when both blocks are present.
            var person = requisites?.Descendants().FirstOrDefault(e => e.Name.LocalName == "СвНАФЛ");
            if (person != null)
            {
                var fio = person.Elements().FirstOrDefault(e => e.Name.LocalName == "ФИО");
                // Joins the non-empty surname, first name and patronymic with single spaces, so a
                // missing Отчество gives two words; without ФИО the name is null.
                var name = fio == null ? null : string.Join(" ", new[] {Attr(fio, "Фамилия"), Attr(fio, "Имя"), Attr(fio, "Отчество")}.Where(p => !string.IsNullOrEmpty(p)));
                NaturalPerson = new NaturalPerson(Attr(person, "ИННФЛ"), name);
            }
        }

        public string IdFile { get; }
        public string IdPol { get; }
        public string DocId { get; }
        public int RecordCount { get; }
        public int ReportingYear { get; }
        public DateTime FileCreationDate { get; }
        public string CorrectionType { get; }
        public Ndfl2Form Form { get; }
        public CorporatePerson CorporatePerson { get; }
        public NaturalPerson NaturalPerson { get; }

        private static string Attr(XElement element, string name) =>
            element?.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
    }

    /// <summary>
    /// The certificate kind (ПризнакФ: 1 income, 2 tax not withheld) and the reporting period: the
    /// calendar year.
    /// </summary>
    public class Ndfl2Form
    {
        public Ndfl2Form(string prizVidDoc, int year)
        {
            PrizVidDoc = prizVidDoc;
            // Years outside 1..9999, including 0 from a failed parse, leave both dates at
            // DateTime.MinValue, and the check also keeps the DateTime constructor from throwing.
            if (year >= 1 && year <= 9999)
            {
                ReportingPeriodBegin = new DateTime(year, 1, 1);
                ReportingPeriodEnd = new DateTime(year, 12, 31);
            }
        }

        public string PrizVidDoc { get; }
        public DateTime ReportingPeriodBegin { get; }
        public DateTime ReportingPeriodEnd { get; }
    }

    public class CorporatePerson
    {
        public CorporatePerson(string inn, string kpp, string fullName)
        {
            Inn = inn;
            Kpp = kpp;
            FullName = fullName;
        }

        public string Inn { get; }
        public string Kpp { get; }
        public string FullName { get; }
    }

    public class NaturalPerson
    {
        public NaturalPerson(string inn, string fullName)
        {
            Inn = inn;
            FullName = fullName;
        }

        public string Inn { get; }
        public string FullName { get; }
    }
}
