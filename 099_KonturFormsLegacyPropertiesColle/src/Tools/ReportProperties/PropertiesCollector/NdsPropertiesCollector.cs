/*
 * Collects properties of a VAT declaration from an XML report stream into a shared name/value
 * collection. Collect supplies the per-document readings for the base XML collector: ID-file
 * parts, payer, tax office, attachment names, form-specific attributes chosen by the form code,
 * the report period and signer details. GetProperties then extends the base result with up to two
 * more passes over the same stream. The first pass adds one payment-order property, and only when
 * the already collected properties call for it. The second pass adds summed amounts. Each extra
 * pass rewinds the stream first, so the stream must support seeking.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.DataLoad;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    /// <summary>
    /// Extends the XML collector with VAT-specific readings and two follow-up passes over the same
    /// stream.
    /// </summary>
    public class NdsPropertiesCollector : XmlPropertiesCollector
    {
        /// <summary>
        /// Decides from the already collected properties whether a payment-order property is
        /// needed, and supplies that property's name and value.
        /// </summary>
        private readonly IPaymentOrderHelper paymentOrderHelper;
        /// <summary>
        /// Maps output property names to the requisites whose values are summed over the whole
        /// document; it is built once in the constructor and reused on every call.
        /// </summary>
        private readonly SummingRequisiteReader sumReqReader;

        /// <summary>
        /// gfv selects the form version for the base class and for the payment-order helper. The
        /// FNS helper replaces the base helper, so the period preparation in
        /// AddPaymentOrderProperties goes through it.
        /// </summary>
        public NdsPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
            helper = new FnsHelper(classificationSnapshot);
            paymentOrderHelper = new PaymentOrderHelper(gfv, classificationSnapshot);
            // Each key becomes a property name verbatim in GetProperties, and each value names an
            // element and attribute in the same Element@Attribute form used with reader.Read.
            // Entries built with WithVidDoc also carry a second code string. Several keys share
            // one path and differ only by that code: the three СумНДСВыч entries, for example, use
            // the codes 20, 19 and 06.
            sumReqReader = SummingRequisiteReader.InitializeFromList(new Dictionary<string, SumReqProperty>
            {
                {
                    "sum_gf1010_НалВычПод",
                    SumReqProperty.Simple("СумОпер4@НалВычПод")
                },
                {
                    "sum_gf1010_СумИсчисл",
                    SumReqProperty.Simple("СумУплНА@СумИсчисл")
                },
                {
                    "sum_gf1010_НалВосст",
                    SumReqProperty.Simple("СумОпер4@НалВосст")
                },
                {
                    "sum_gf1010_НалНеПод",
                    SumReqProperty.Simple("СумОпер4@НалНеПод")
                },
                {
                    "sum_gf1010_КорНалИзмЦен_КорИсч.164.23Ув",
                    SumReqProperty.Simple("КорНалИзмЦен@КорИсч.164.23Ув")
                },
                {
                    "sum_gf1010_КорНБВозврТов_НалВосст",
                    SumReqProperty.Simple("КорНБВозврТов@НалВосст")
                },
                {
                    "sum_gf1010_КорНалВозврТов_КорИсч.164.23",
                    SumReqProperty.Simple("КорНалВозврТов@КорИсч.164.23")
                },
                {
                    "sum_gf1010_КорНалИзмЦен_КорИсч.164.23Ум",
                    SumReqProperty.Simple("КорНалИзмЦен@КорИсч.164.23Ум")
                },
                {
                    "sum_gf1107_СумНалПокуп",
                    SumReqProperty.Simple("ВыстСчФ_173.5@СумНалПокуп")
                },
                {
                    "sum_gf1102_СумНДССФ18_06",
                    SumReqProperty.WithVidDoc("КнПродСтр@СумНДССФ18", "06")
                },
                {
                    "sum_gf1102_СумНДССФ10_06",
                    SumReqProperty.WithVidDoc("КнПродСтр@СумНДССФ10", "06")
                },
                {
                    "sum_gf1103_СумНДСВыч_20",
                    SumReqProperty.WithVidDoc("КнПокСтр@СумНДСВыч", "20")
                },
                {
                    "sum_gf1103_СумНДСВыч_19",
                    SumReqProperty.WithVidDoc("КнПокСтр@СумНДСВыч", "19")
                },
                {
                    "sum_gf1103_СумНДСВыч_06",
                    SumReqProperty.WithVidDoc("КнПокСтр@СумНДСВыч", "06")
                },
                {
                    "sum_gf1105_СумНДС_20",
                    SumReqProperty.WithVidDoc("КнПокДЛСтр@СумНДС", "20")
                },
                {
                    "sum_gf1105_СумНДС_19",
                    SumReqProperty.WithVidDoc("КнПокДЛСтр@СумНДС", "19")
                },
                {
                    "sum_gf1105_СумНДС_06",
                    SumReqProperty.WithVidDoc("КнПокДЛСтр@СумНДС", "06")
                },
                {
                    "sum_gf1106_СумНДССФ18_06",
                    SumReqProperty.WithVidDoc("КнПродДЛСтр@СумНДССФ18", "06")
                },
                {
                    "sum_gf1106_СумНДССФ10_06",
                    SumReqProperty.WithVidDoc("КнПродДЛСтр@СумНДССФ10", "06")
                }
            });
        }

        /// <summary>
        /// Returns the properties field itself, extended in place, so the caller gets the
        /// collector's own collection.
        /// </summary>
        public override NameValueCollection GetProperties(Stream file)
        {
            // The return value is not used. This call must come first because NeedCollect below
            // inspects the properties it gathered.
            base.GetProperties(file);
            // Only when the helper reports a need is the stream parsed again for the payment-order
            // property; otherwise that pass is skipped entirely.
            if (paymentOrderHelper.NeedCollect(properties))
                AddPaymentOrderProperties(file);

            if (sumReqReader != null)
            {
                // Rewinds because the earlier passes may have left the position at the end, and
                // GetSums has to read from the start.
                file.Seek(0, SeekOrigin.Begin);
                var sums = sumReqReader.GetSums(file);
                foreach (var pair in sums)
                {
                    // Amounts get two decimals and a dot separator whatever the current culture;
                    // for example, 1234.5 becomes 1234.50 and 7 becomes 7.00.
                    // NameValueCollection.Add appends rather than replaces, so an existing key
                    // ends up with both values joined by a comma.
                    properties.Add(pair.Key, pair.Value.ToString("0.00", CultureInfo.InvariantCulture));
                }
            }
            return properties;
        }

        /// <summary>
        /// Reading order: ID-file parts first, then the file ID, payer, place code, tax office,
        /// attachment names, form-specific values and report period, and the signer group last.
        /// </summary>
        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            AddPropertiesFromIdFile(reader);
            AddProperty("ИдФайл", reader.Read("ИдФайл"));

            // The individual's INN falls back from ИННФЛ to ИННИП, so a file with either element
            // still yields one. The last argument is passed as null.
            AddPayerProperties(reader.Read("НПЮЛ@ИННЮЛ"), reader.Read("ИННФЛ") ?? reader.Read("ИННИП"), reader.Read("КПП"), null);
            AddProperty("ПоМесту", reader.Read("ПоМесту"));
            AddProperty("КодНО", reader.Read("КодНО"));

            AddAttachmentsFileNameProperties(reader);
            ReadNdsProperties(reader);
            // Correction number, reporting year and period come straight from the file, and the
            // other three report arguments are left null.
            AddReportProperties(reader.Read("НомКорр"), reader.Read("ОтчетГод"), reader.Read("Период"), null, null, null);

            CollectTrash(reader);
        }

        /// <summary>
        /// Adds signer, taxpayer name, representative, economic activity code, fill mode and phone.
        /// </summary>
        private void CollectTrash(XmlRequisiteReaderLegacy reader)
        {
            // The parts of the name are joined with a single space.
            AddProperty("fioPodp", reader.ReadFio("Подписант/ФИО", " "));
            // The entrepreneur's name is tried first, and the individual's name only when it is
            // absent.
            AddProperty("fioNP", reader.ReadFio("НПИП/ФИОИП", " ") ?? reader.ReadFio("НПФЛ/ФИО", " "));
            // The flag is added only when the classification confirms it for this signer code.
            // Otherwise no key is written at all, rather than a false value.
            if (classificationSnapshot.ClassificationTrash.FormWithRepresentative(gfv, reader.Read("Подписант@ПрПодп")))
                AddProperty("FormWithRepresentative", "true");
            // Наименование юридического лица представителя
            AddProperty("naimOrgUpPred", reader.Read("Подписант/СвПред@НаимОрг"));
            // Наименование документа полномочного лица
            AddProperty("naimDocUpPred", reader.Read("Подписант/СвПред@НаимДок"));
            AddProperty("okved", reader.Read("СвНП@ОКВЭД"));

            // True only when the classification gives this form version the Internal content type.
            var internalFill = classificationSnapshot.ClassificationTrash.GetContentType(gfv) == ContentType.Internal;
            // bool.ToString yields True or False, which is lowered here to true or false.
            AddProperty("mriCodeProvidedByForm", internalFill.ToString().ToLower());
            AddProperty("prPodp", reader.Read("Подписант@ПрПодп"));
            AddProperty("phone", reader.Read("СвНП@Тлф"));
        }

        /// <summary>
        /// Copies the name attribute of each attachment section under an Attachments/ prefix. A
        /// section missing from the file just produces a null reading for its key.
        /// </summary>
        private void AddAttachmentsFileNameProperties(XmlRequisiteReaderLegacy reader)
        {
            AddProperty("Attachments/НаимКнПок", reader.Read("КнигаПокуп@НаимКнПок"));
            AddProperty("Attachments/НаимКнПокДЛ", reader.Read("КнигаПокупДЛ@НаимКнПокДЛ"));
            AddProperty("Attachments/НаимКнПрод", reader.Read("КнигаПрод@НаимКнПрод"));
            AddProperty("Attachments/НаимКнПродДЛ", reader.Read("КнигаПродДЛ@НаимКнПродДЛ"));
            AddProperty("Attachments/НаимЖУчВыстСчФ", reader.Read("ЖУчВыстСчФ@НаимЖУчВыстСчФ"));
            AddProperty("Attachments/НаимЖУчПолучСчФ", reader.Read("ЖУчПолучСчФ@НаимЖУчПолучСчФ"));
            AddProperty("Attachments/НаимВыстСчФ_173.5", reader.Read("ВыстСчФ_173.5@НаимВыстСчФ_173.5"));
        }

        /// <summary>
        /// The form code is derived from gfv, and only the listed codes add anything here.
        /// </summary>
        private void ReadNdsProperties(XmlRequisiteReaderLegacy reader)
        {
            var gf = IdHelperCore.GetGF(gfv);

            switch (gf)
            {
                // Main declaration. Most keys are full XPath-like strings, while the readings use
                // the short Element@Attribute path, so a key records where a value sits in the
                // document rather than how it is read.
                case 101000:
                    AddProperty(
                        "/Файл/Документ/НДС/СумУплНП/@СумПУ_173.5",
                        reader.Read("СумУплНП@СумПУ_173.5"));
                    // The ПризнНал flags are all read from attributes of the root Файл element.
                    AddProperty(
                        "ПризнНал8-12",
                        reader.Read("Файл@ПризнНал8-12"));
                    AddProperty(
                        "ПризнНал8",
                        reader.Read("Файл@ПризнНал8"));
                    AddProperty(
                        "ПризнНал81",
                        reader.Read("Файл@ПризнНал81"));
                    AddProperty(
                        "ПризнНал9",
                        reader.Read("Файл@ПризнНал9"));
                    AddProperty(
                        "ПризнНал91",
                        reader.Read("Файл@ПризнНал91"));
                    AddProperty(
                        "ПризнНал10",
                        reader.Read("Файл@ПризнНал10"));
                    AddProperty(
                        "ПризнНал11",
                        reader.Read("Файл@ПризнНал11"));
                    AddProperty(
                        "ПризнНал12",
                        reader.Read("Файл@ПризнНал12"));

                    // AddAttachmentsFileNameProperties reads the same attribute under
                    // Attachments/НаимВыстСчФ_173.5, so the value appears under both keys.
                    AddProperty(
                        "НаимВыстСчФ_173.5",
                        reader.Read("ВыстСчФ_173.5@НаимВыстСчФ_173.5"));

                    AddProperty(
                        "/Файл/Документ/НДС/КнигаПокупДЛ/@НаимКнПокДЛ",
                        reader.Read("КнигаПокупДЛ@НаимКнПокДЛ"));
                    AddProperty(
                        "/Файл/Документ/НДС/КнигаПродДЛ/@НаимКнПродДЛ",
                        reader.Read("КнигаПродДЛ@НаимКнПродДЛ"));
                    AddProperty(
                        "/Файл/Документ/НДС/СумУпл164/СумНалОб/@НалВосстОбщ",
                        reader.Read("СумНалОб@НалВосстОбщ"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалПодтв0/СумОпер4/@НалВосст",
                        reader.Read("СумОпер4@НалВосст"));
                    // Attributes with the same name in different sections, such as НалВосст in
                    // СумОпер4, СумОпер1010447 and СумОпер1010449, get distinct keys because each
                    // key includes its section path.
                    AddProperty(
                        "/Файл/Документ/НДС/НалПодтв0/СумОпер1010447/@НалВосст",
                        reader.Read("СумОпер1010447@НалВосст"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/СумОпер6/@СумНал164",
                        reader.Read("СумОпер6@СумНал164"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/СумОпер1010449/@НалВосст",
                        reader.Read("СумОпер1010449@НалВосст"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/СумОпер1010450/@КорНалБазаУв",
                        reader.Read("СумОпер1010450@КорНалБазаУв"));
                    AddProperty(
                        "/Файл/Документ/НДС/СумУпл164/СумНалВыч/@НалВычОбщ",
                        reader.Read("СумНалВыч@НалВычОбщ"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалПодтв0/СумОпер4/@НалВычПод",
                        reader.Read("СумОпер4@НалВычПод"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалПодтв0/СумОпер4/@НалНеПод",
                        reader.Read("СумОпер4@НалНеПод"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалВычПред0/СумПер/СумОпер5/@НалВычПод",
                        reader.Read("СумОпер5@НалВычПод"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалВычПред0/СумПер/СумОпер5/@НалВычНеПод",
                        reader.Read("СумОпер5@НалВычНеПод"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/СумОпер6/@НалВычНеПод",
                        reader.Read("СумОпер6@НалВычНеПод"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/СумОпер1010450/@КорНалБазаУм",
                        reader.Read("СумОпер1010450@КорНалБазаУм"));
                    // PayerName prefers the organization name and falls back to the ФИО parts
                    // joined by a space.
                    AddProperty(
                        "PayerName",
                        reader.Read("НПЮЛ@НаимОрг") ?? reader.ReadFio("ФИО", " "));

                    AddProperty(
                        "/Файл/Документ/НДС/СумУплНП/@СумПУ_173.1",
                        reader.Read("СумУплНП@СумПУ_173.1"));
                    AddProperty(
                        "/Файл/Документ/НДС/СумУпл164/СумНалВыч/@НалУплТамож",
                        reader.Read("СумНалВыч@НалУплТамож"));
                    AddProperty(
                        "/Файл/Документ/НДС/СумУпл164/СумВычИн/СведНалГодИ/СумНалВыч/@НалУплНОТовТС",
                        reader.Read("СумНалВыч@НалУплНОТовТС"));
                    AddProperty(
                        "/Файл/Документ/НДС/СумУпл164/СумНалВыч/@НалУплПокНА",
                        reader.Read("СумНалВыч@НалУплПокНА"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалВычПред0/@СумВозмПдтв",
                        reader.Read("НалВычПред0@СумВозмПдтв"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/@СумНал164Ит",
                        reader.Read("НалНеПодтв0@СумНал164Ит"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/@НалВычНеПодИт",
                        reader.Read("НалНеПодтв0@НалВычНеПодИт"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/СумОпер1010449/@КорИсч.164.23",
                        reader.Read("СумОпер1010449@КорИсч.164.23"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/СумОпер1010450/@КорИсч.164.23Ув",
                        reader.Read("СумОпер1010450@КорИсч.164.23Ув"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/СумОпер1010450/@КорИсч.164.23Ум",
                        reader.Read("СумОпер1010450@КорИсч.164.23Ум"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалВычПред0/@СумВозмНеПдтв",
                        reader.Read("НалВычПред0@СумВозмНеПдтв"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалПодтв0/КорНБИзмЦен/@КорНалБазаУм",
                        reader.Read("КорНБИзмЦен@КорНалБазаУм"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалПодтв0/КорНБИзмЦен/@КорНалБазаУв",
                        reader.Read("КорНБИзмЦен@КорНалБазаУв"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалПодтв0/КорНБВозврТов/@НалВосст",
                        reader.Read("КорНБВозврТов@НалВосст"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/КорНалВозврТов/@НалВосст",
                        reader.Read("КорНалВозврТов@НалВосст"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/КорНалИзмЦен/@КорНалБазаУм",
                        reader.Read("КорНалИзмЦен@КорНалБазаУм"));
                    AddProperty(
                        "/Файл/Документ/НДС/НалНеПодтв0/КорНалИзмЦен/@КорНалБазаУв",
                        reader.Read("КорНалИзмЦен@КорНалБазаУв"));
                    break;
                // Each appendix case records three things: its ПризнСвед flag from the Документ
                // element, the section itself under its bare element name, and the section's total
                // attributes.
                case 110200:
                    AddProperty(
                        "/Файл/Документ/@ПризнСвед9",
                        reader.Read("Документ@ПризнСвед9"));
                    // This one is read with an element path (Документ/КнигаПрод) instead of the
                    // Element@Attribute form.
                    AddProperty(
                        "КнигаПрод",
                        reader.Read("Документ/КнигаПрод"));
                    AddProperty(
                        "/Файл/Документ/КнигаПрод/@СтПродБезНДС18",
                        reader.Read("КнигаПрод@СтПродБезНДС18"));
                    AddProperty(
                        "/Файл/Документ/КнигаПрод/@СтПродБезНДС10",
                        reader.Read("КнигаПрод@СтПродБезНДС10"));
                    AddProperty(
                        "/Файл/Документ/КнигаПрод/@СтПродБезНДС0",
                        reader.Read("КнигаПрод@СтПродБезНДС0"));
                    AddProperty(
                        "/Файл/Документ/КнигаПрод/@СумНДСВсКПр18",
                        reader.Read("КнигаПрод@СумНДСВсКПр18"));
                    AddProperty(
                        "/Файл/Документ/КнигаПрод/@СумНДСВсКПр10",
                        reader.Read("КнигаПрод@СумНДСВсКПр10"));
                    AddProperty(
                        "/Файл/Документ/КнигаПрод/@СтПродОсвВсКПр",
                        reader.Read("КнигаПрод@СтПродОсвВсКПр"));
                    break;
                // Purchase book: only its flag, the section and its total VAT.
                case 110300:
                    AddProperty(
                        "/Файл/Документ/@ПризнСвед8",
                        reader.Read("Документ@ПризнСвед8"));
                    AddProperty(
                        "КнигаПокуп",
                        reader.Read("Документ/КнигаПокуп"));
                    AddProperty(
                        "/Файл/Документ/КнигаПокуп/@СумНДСВсКПк",
                        reader.Read("КнигаПокуп@СумНДСВсКПк"));
                    break;
                // Issued invoice journal: only its flag and the section.
                case 110400:
                    AddProperty(
                        "/Файл/Документ/@ПризнСвед10",
                        reader.Read("Документ@ПризнСвед10"));
                    AddProperty(
                        "ЖУчВыстСчФ",
                        reader.Read("Документ/ЖУчВыстСчФ"));
                    break;
                // Purchase book additional sheets: flag, section and two VAT totals.
                case 110500:
                    AddProperty(
                        "/Файл/Документ/@ПризнСвед81",
                        reader.Read("Документ@ПризнСвед81"));
                    AddProperty(
                        "КнигаПокупДЛ",
                        reader.Read("Документ/КнигаПокупДЛ"));
                    AddProperty(
                        "/Файл/Документ/КнигаПокупДЛ/@СумНДСИтП1Р8",
                        reader.Read("КнигаПокупДЛ@СумНДСИтП1Р8"));
                    AddProperty(
                        "/Файл/Документ/КнигаПокупДЛ/@СумНДСИтКПк",
                        reader.Read("КнигаПокупДЛ@СумНДСИтКПк"));
                    break;
                // Sales book additional sheets: flag, section and the per-rate totals of the
                // sheets.
                case 110600:
                    AddProperty(
                        "/Файл/Документ/@ПризнСвед91",
                        reader.Read("Документ@ПризнСвед91"));
                    AddProperty(
                        "КнигаПродДЛ",
                        reader.Read("Документ/КнигаПродДЛ"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@СтПродВсП1Р9_18",
                        reader.Read("КнигаПродДЛ@СтПродВсП1Р9_18"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@СтПродВсП1Р9_10",
                        reader.Read("КнигаПродДЛ@СтПродВсП1Р9_10"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@СтПродВсП1Р9_0",
                        reader.Read("КнигаПродДЛ@СтПродВсП1Р9_0"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@СумНДСВсП1Р9_18",
                        reader.Read("КнигаПродДЛ@СумНДСВсП1Р9_18"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@СумНДСВсП1Р9_10",
                        reader.Read("КнигаПродДЛ@СумНДСВсП1Р9_10"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@СтПродОсвП1Р9Вс",
                        reader.Read("КнигаПродДЛ@СтПродОсвП1Р9Вс"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@ИтСтПродКПр18",
                        reader.Read("КнигаПродДЛ@ИтСтПродКПр18"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@ИтСтПродКПр10",
                        reader.Read("КнигаПродДЛ@ИтСтПродКПр10"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@ИтСтПродКПр0",
                        reader.Read("КнигаПродДЛ@ИтСтПродКПр0"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@СумНДСИтКПр18",
                        reader.Read("КнигаПродДЛ@СумНДСИтКПр18"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@СумНДСИтКПр10",
                        reader.Read("КнигаПродДЛ@СумНДСИтКПр10"));
                    AddProperty(
                        "/Файл/Документ/КнигаПродДЛ/@ИтСтПродОсвКПр",
                        reader.Read("КнигаПродДЛ@ИтСтПродОсвКПр"));
                    break;
                // This section's buyer tax sum is read here; the summing reader also totals the
                // same attribute under sum_gf1107_СумНалПокуп.
                case 110700:
                    AddProperty(
                        "/Файл/Документ/@ПризнСвед12",
                        reader.Read("Документ@ПризнСвед12"));
                    AddProperty(
                        "/Файл/Документ/ВыстСчФ_173.5/@СумНалПокуп",
                        reader.Read("ВыстСчФ_173.5@СумНалПокуп"));
                    AddProperty(
                        "ВыстСчФ_173.5",
                        reader.Read("Документ/ВыстСчФ_173.5"));
                    break;
                // Received invoice journal: only its flag and the section.
                case 110800:
                    AddProperty(
                        "/Файл/Документ/@ПризнСвед11",
                        reader.Read("Документ@ПризнСвед11"));
                    AddProperty(
                        "ЖУчПолучСчФ",
                        reader.Read("Документ/ЖУчПолучСчФ"));
                    break;
                // Unlisted codes add nothing here, but the rest of Collect still runs for them.
                default:
                    return;
            }
        }

        /// <summary>
        /// Splits ИдФайл into prefix, sender ID, tax office code, corrected file name, and sender
        /// INN and KPP, and also stores the raw value.
        /// </summary>
        protected void AddPropertiesFromIdFile(XmlRequisiteReaderLegacy reader)
        {
            var idFile = reader.Read("ИдФайл");
            AddProperty("OriginalIdFile", idFile);
            string idFilePrefix, senderId, mriCode, correctFileName, senderInn, senderKpp, pOrder;
            FnsHelper.ParseIdFile(gfv, idFile, out idFilePrefix, out senderId, out mriCode, out correctFileName,
                out senderInn, out senderKpp, out pOrder);
            AddProperty("CorrectFileName", correctFileName);
            // The sender ID is stored under two keys, IDPol and idPolFromIdFile.
            AddProperty("IDPol", senderId);
            AddProperty("idPolFromIdFile", senderId);
            AddProperty("MriCode", mriCode);
            AddProperty("senderInn", senderInn);
            AddProperty("senderKpp", senderKpp);
            AddProperty("IdFilePrefix", idFilePrefix);
        }

        /// <summary>
        /// Parses the whole stream into an XDocument and adds a single property whose name and
        /// value come from the payment-order helper.
        /// </summary>
        protected void AddPaymentOrderProperties(Stream stream)
        {
            // Rewinds the stream before loading the whole document from its start.
            stream.Seek(0, SeekOrigin.Begin);
            var xDoc = XDocument.Load(System.Xml.XmlReader.Create(stream));
            string periodCode;
            long periodBegin;
            string documentDate;
            long periodEnd;

            // A period code is prepared only when both AccountingPeriodBegin and
            // AccountingPeriodEnd parse as long. A missing or non-numeric bound gives null, which
            // is then passed to the helper as it is.
            periodCode = long.TryParse(properties["AccountingPeriodBegin"], out periodBegin) && long.TryParse(properties["AccountingPeriodEnd"], out periodEnd)
                ? helper.PreparePeriod(periodBegin, long.Parse(properties["AccountingPeriodEnd"]), true)
                : null;
            // The null-conditional access gives null when Документ or its ДатаДок attribute is
            // absent, instead of throwing.
            documentDate = xDoc.XPathSelectElement("/Файл/Документ")?.Attribute("ДатаДок")?.Value;

            // The year and period code come from properties gathered earlier, and any of them may
            // be null here.
            AddProperty(
                paymentOrderHelper.PropertyName,
                paymentOrderHelper.CollectProperty(
                    xDoc,
                    documentDate,
                    periodCode,
                    properties["AccountingYear"],
                    properties["PeriodCode"]));
        }
    }
}
