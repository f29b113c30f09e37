/*
 * Reads the header and payment data of a format-7 PFR XML file into CommonData, Szv4Data and
 * Adv11Data objects. The constructor locates the пачка, опись and составитель elements once and
 * keeps them in protected fields. Every Read method then queries relative to those fields, so
 * derived readers can reuse the helpers or repoint them. Many values are looked up through chains
 * of alternative paths, where the first non-null hit wins and zero counts as a missing number.
 * Quarter and period codes are translated through the static tables at the end, chosen by form
 * name and year.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal class Pfr7Reader : PfrReaderBase, IPfr7Reader
    {
        public Pfr7Reader(XmlDocument doc, XPath xpath, XmlNamespaceManager xmlnsManager)
            : base(xpath, xmlnsManager)
        {
            // пачка is the ПачкаВходящихДокументов element under the ФайлПФР root. опись and
            // составитель are looked up beneath it, so this assignment must come first.
            пачка = (XmlElement)doc.SelectSingleNode(xpath.Start("ФайлПФР", true).A("ПачкаВходящихДокументов").ToString(), xmlnsManager);
            // опись may be any one of the listed element names, so batches whose inventory uses a
            // different name are still found.
            опись = SafeSelect(пачка, xpath.Or("ВХОДЯЩАЯ_ОПИСЬ",
                                               "ВХОДЯЩАЯ_ОПИСЬ_РЕЕСТРА",
                                               "ВХОДЯЩАЯ_ОПИСЬ_ПО_СТРАХОВЫМ_ВЗНОСАМ",
                                               "ВХОДЯЩАЯ_ОПИСЬ_ПО_СУММАМ_ВЫПЛАТ",
                                               "ВХОДЯЩАЯ_ОПИСЬ_ПО_СУММАМ_ВЫПЛАТ_И_ПО_СТРАХОВЫМ_ВЗНОСАМ",
                                               "СВЕДЕНИЯ_ПО_ПАЧКЕ_ПРИЛОЖЕНИЙ_К_РСВ_1",
                                               "СВЕДЕНИЯ_ПО_ПАЧКЕ_ДОКУМЕНТОВ_РАЗДЕЛА_6"));
            составитель = SafeSelect(опись, this.xpath.Start("СоставительПачки"));
        }

        public Szv4Data ReadSzv4Data()
        {
            // The three totals come from the ИтогоСуммаВзносов children of the ПачкаСЗВ4 element
            // inside опись, one child per amount.
            return SafeSelect(опись, xpath.Start("ПачкаСЗВ4")).Return(p => new Szv4Data
                {
                    AccumulativePart = SafeGetDecimal(p, xpath.Start("ИтогоСуммаВзносов").A("Накопительные")),
                    AdditionalPart = SafeGetDecimal(p, xpath.Start("ИтогоСуммаВзносов").A("Дополнительные")),
                    InsurancePart = SafeGetDecimal(p, xpath.Start("ИтогоСуммаВзносов").A("Страховые"))
                });
        }

        public Adv11Data ReadAdv11Data()
        {
            // ВЕДОМОСТЬ_УПЛАТЫ sits directly under пачка, not under опись. Its date is reformatted
            // with the format-7 pattern. Each of the three payment sections becomes a table, which
            // is empty with zero totals when its element is absent.
            return SafeSelect(пачка, xpath.Start("ВЕДОМОСТЬ_УПЛАТЫ")).Return(ведомость => new Adv11Data
                {
                    QuantityOfSZVBatches = SafeGetInt(ведомость, xpath.Start("ЧислоПачек")),
                    QuantityOfInsurants = SafeGetInt(ведомость, xpath.Start("ЧислоЗастрахованныхЛиц")),
                    PrimaryRateCode = SafeGetString(ведомость, xpath.Start("Тариф").A("КодКатегории")),
                    SecondaryRateCode = SafeGetString(ведомость, xpath.Start("Тариф").A("КодДополнительногоТарифа")),
                    CompositionDate = PfrDateReader.GetCompositionDate(SafeGetString(ведомость, xpath.Start("ДатаВедомости")), PfrFormat.Format7),
                    DebtsBeginning = SafeGetPaymentsTable(SafeSelect(ведомость, xpath.Start("ЗадолженностьНаНачало"))),
                    DebtsEnd = SafeGetPaymentsTable(SafeSelect(ведомость, xpath.Start("ЗадолженностьНаКонец"))),
                    Paid = SafeGetPaymentsTable(SafeSelect(ведомость, xpath.Start("УплатаЗаПериод"))),
                    Charged = SafeGetCharged(ведомость)
                });
        }

        public override CommonData ReadCommonData()
        {
            // The form name is resolved first because FindReportingPeriod below picks its
            // conversion rules by it. ConvertFormName turns the ТипДокумента value into a short
            // form code.
            string formName = ConvertFormName(SafeGetString(опись, xpath.Start("СоставДокументов").A("НаличиеДокументов").A("ТипДокумента")), пачка);
            // Employer name falls back to НаименованиеКраткое when НаименованиеОрганизации is
            // missing. The correction type is first filled from the ТипСведений chain and may be
            // replaced just below.
            var result = new CommonData
                {
                    Format = PfrFormat.Format7,
                    FileName = GetFileName(),
                    FormName = formName,
                    QuantityOfDocuments = SafeGetInt(опись, xpath.Start("СоставДокументов").A("НаличиеДокументов").A("Количество")),
                    BatchNumber = SafeGetInt(опись, xpath.Start("НомерПачки").A("Основной")),
                    UnitBatchNumber = SafeGetInt(опись, xpath.Start("НомерПачки").A("ПоПодразделению")),
                    PFRRegistrationNumber = SafeGetString(составитель, xpath.Start("РегистрационныйНомер")),
                    EmployerName = SafeGetString(составитель, xpath.Start("НаименованиеОрганизации")) ??
                                   SafeGetString(составитель, xpath.Start("НаименованиеКраткое")),
                    Inn = SafeGetString(составитель, xpath.Start("НалоговыйНомер").A("ИНН")),
                    Kpp = SafeGetString(составитель, xpath.Start("НалоговыйНомер").A("КПП")),
                    UnitNumber = SafeGetInt(составитель, xpath.Start("Подразделение").A("НомерПодразделения")),
                    ReportingPeriod = FindReportingPeriod(formName),
                    CalculatingPeriod = FindCalculatingPeriod(),
                    FormType = SafeGetFormType(),
                    CorrectionType = SafeGetCorrectionType()
                };

            // For forms in formsWithCorrections, which holds only РСВ-1, the correction type
            // becomes the raw НомерКорректировки text with an empty abbreviation. For example, a
            // value of 2 gives ("", "2") and overrides whatever SafeGetCorrectionType returned.
            if (formsWithCorrections.Contains(result.FormName))
                result.CorrectionType = new PFRDocument.AbbreviatedValue("", SafeGetString(опись, xpath.Start("НомерКорректировки")));

            return result;
        }

        protected virtual string GetFileName()
        {
            // ИмяФайла is looked up as a child of пачка's parent, that is, as a sibling of the
            // batch element. Without it no CommonData can be built, so the method throws rather
            // than returning null. The method is virtual so a reader for another layout can take
            // the name from elsewhere.
            string result = SafeGetString(пачка, xpath.New().Parent().A("ИмяФайла"));
            if (result == null)
                throw new PFRFileNameNotFoundException();
            return result;
        }

        private PFRDocument.AbbreviatedValue SafeGetCorrectionType()
        {
            // The value is searched in the order listed, and the first one found wins. This chain
            // differs from the one in SafeGetFormType only in its first entry, which reads
            // ВидКорректировки instead of ТипСведений, so both methods often see the same value.
            string type = SafeGetString(опись, xpath.Start("ПачкаСЗВ4").A("ВидКорректировки")) ??
                          SafeGetString(пачка, xpath.Start("СТАРЫЕ_ИС_СЗВ-1").A("ТипСведений")) ??
                          SafeGetString(пачка, xpath.Start("СТАРЫЕ_ИС_СЗВ-3").A("ТипСведений")) ??
                          SafeGetString(опись, xpath.Start("ТипСведений")) ??
                          SafeGetString(пачка, xpath.Start("СВЕДЕНИЯ_О_СТРАХОВОМ_СТАЖЕ_ЗЛ_ДЛЯ_УСТАНОВЛЕНИЯ_ПЕНСИИ").A("ТипСведений")) ??
                          SafeGetString(пачка, xpath.Start("КОНВЕРТАЦИЯ").A("ТипСведений"));
            // Upper-casing makes the comparison case-insensitive, and a missing value stays null
            // and falls to the default. For example, "корректирующая" yields КОРР. "исходная"
            // yields the default ("", "Не указан") here but ИСХД in SafeGetFormType.
            type = type?.ToUpper();
            switch (type)
            {
                case "ОТМЕНЯЮЩАЯ":
                    return new PFRDocument.AbbreviatedValue("ОТМН", "Отменяющая");
                case "КОРРЕКТИРУЮЩАЯ":
                    return new PFRDocument.AbbreviatedValue("КОРР", "Корректирующая");
                default:
                    return new PFRDocument.AbbreviatedValue("", "Не указан");
            }
        }

        private PFRDocument.AbbreviatedValue SafeGetFormType()
        {
            string type = SafeGetString(опись, xpath.Start("ПачкаСЗВ4").A("ТипСведений")) ??
                          SafeGetString(пачка, xpath.Start("СТАРЫЕ_ИС_СЗВ-1").A("ТипСведений")) ??
                          SafeGetString(пачка, xpath.Start("СТАРЫЕ_ИС_СЗВ-3").A("ТипСведений")) ??
                          SafeGetString(опись, xpath.Start("ТипСведений")) ??
                          SafeGetString(пачка, xpath.Start("СВЕДЕНИЯ_О_СТРАХОВОМ_СТАЖЕ_ЗЛ_ДЛЯ_УСТАНОВЛЕНИЯ_ПЕНСИИ").A("ТипСведений")) ??
                          SafeGetString(пачка, xpath.Start("КОНВЕРТАЦИЯ").A("ТипСведений"));
            // Uses the same normalization as the correction type. Only ИСХОДНАЯ and ПЕНСИОННАЯ are
            // recognized, and anything else, including a missing value, gets the default pair.
            type = type?.ToUpper();
            switch (type)
            {
                case "ИСХОДНАЯ":
                    return new PFRDocument.AbbreviatedValue("ИСХД", "Исходная");
                case "ПЕНСИОННАЯ":
                    return new PFRDocument.AbbreviatedValue("ПЕНС", "Назначение пенсии");
                default:
                    return new PFRDocument.AbbreviatedValue("", "Не указан");
            }
        }

        private int FindCalculatingPeriod()
        {
            // Zero is taken as absent. The ПачкаСЗВ4 value is used when it is non-zero, otherwise
            // the one from ВЕДОМОСТЬ_УПЛАТЫ, and 0 is returned when neither has a value.
            var result = SafeGetInt(опись, xpath.Start("ПачкаСЗВ4").A("РасчетныйПериод"));
            if (result == 0)
                result = SafeGetInt(пачка, xpath.Start("ВЕДОМОСТЬ_УПЛАТЫ").A("РасчетныйПериод"));
            return result;
        }

        private ReportingPeriod FindReportingPeriod(string formName)
        {
            // The first ОтчетныйПериод element found among these sections, in the order listed, is
            // decoded by SafeGetReportingPeriod.
            XmlElement период = SafeSelect(опись, xpath.Start("ПачкаСтарыхИС").A("ОтчетныйПериод")) ??
                                SafeSelect(пачка, xpath.Start("СВОДНАЯ_ВЕДОМОСТЬ").A("ОтчетныйПериод")) ??
                                SafeSelect(пачка, xpath.Start("ОПИСЬ_СВЕДЕНИЙ_ПЕРЕДАВАЕМЫХ_СТРАХОВАТЕЛЕМ").A("ОтчетныйПериод")) ??
                                SafeSelect(пачка, xpath.Start("СВЕДЕНИЯ_О_СТРАХОВОМ_СТАЖЕ_ЗЛ_ДЛЯ_УСТАНОВЛЕНИЯ_ПЕНСИИ").A("ОтчетныйПериод")) ??
                                SafeSelect(пачка, xpath.Start("СВЕДЕНИЯ_ПО_ПАЧКЕ_ПРИЛОЖЕНИЙ_К_РСВ_1").A("ОтчетныйПериод")) ??
                                SafeSelect(пачка, xpath.Start("СВЕДЕНИЯ_ПО_ПАЧКЕ_ДОКУМЕНТОВ_РАЗДЕЛА_6").A("ОтчетныйПериод"));

            // When none of them is present, СЗВ-6-3 builds a period of 0 from ОтчетныйГод alone.
            // Other forms use an ОтчетныйПериод directly under опись, which yields null when that
            // is missing too.
            if (период == null)
            {
                if (formName == "СЗВ-6-3")
                    return ReportingPeriod.Create(0, SafeGetInt(опись, xpath.Start("ОтчетныйГод")), true);
                return SafeGetReportingPeriodv7(SafeSelect(опись, xpath.Start("ОтчетныйПериод")), formName);
            }
            return SafeGetReportingPeriod(период, formName);
        }

        private ReportingPeriod SafeGetReportingPeriod(XmlElement период, string formName)
        {
            // month holds the Квартал value exactly as read, not a converted month count.
            int month = SafeGetInt(период, xpath.Start("Квартал"));
            int year = SafeGetInt(период, xpath.Start("Год"));
            // АДВ-6-2 uses the year-dependent table. СПВ-2 and РСВ-1 (Раздел 6) key on 3, 6, 9, 12
            // or 0, so Квартал 6 gives 2 and an unlisted code gives 0. All other forms pass the
            // raw value through the two-argument Create.
            switch (formName)
            {
                case "АДВ-6-2":
                    return ReportingPeriod.Create(GetPeriodForNewPfrMess(month, year), year, true);
                case "СПВ-2":
                case "РСВ-1 (Раздел 6)":
                    кварталКакКоличествоМесяцев.TryGetValue(month, out var countMonth);
                    return ReportingPeriod.Create(countMonth, year, true);
                default:
                    return ReportingPeriod.Create(month, year);
            }
        }

        private ReportingPeriod SafeGetReportingPeriodv7(XmlElement период, string formName)
        {
            // Returns null when the element is absent, which is how FindReportingPeriod can return
            // null.
            if (период == null)
                return null;
            int month = SafeGetInt(период, xpath.Start("Квартал"));
            int year = SafeGetInt(период, xpath.Start("Год"));
            int countMonth;
            // From 2014 the three СЗВ-6 forms use the tolerant table, while earlier years of
            // СЗВ-6-1 and СЗВ-6-2 fall to the second branch. For example, СЗВ-6-1 with Квартал 2
            // gives 2 in 2014 but 6 in 2013, through кварталКакКвартал. Forms matching neither
            // branch use кварталКакНарастающийИтог. Any code missing from the chosen table yields
            // 0, because TryGetValue leaves the default.
            if (year >= 2014 && (new[] { "СЗВ-6-1", "СЗВ-6-2", "СЗВ-6-4" }).Contains(formName))
                кварталКакКоличествоМесяцевТерпимыйКОшибкам.TryGetValue(month, out countMonth);
            else if (formName == "СПВ-1" ||
                     formName == "СЗВ-6-1" ||
                     formName == "СЗВ-6-2" ||
                     formName == "АДВ-6-2")
                countMonth = GetPeriodForNewPfrMess(month, year);
            else
                кварталКакНарастающийИтог.TryGetValue(month, out countMonth);
            return ReportingPeriod.Create(countMonth, year, true);
        }

        private ADV11Document.PaymentsTable SafeGetPaymentsTable(XmlElement paymentsElement)
        {
            // An absent section still yields a usable table, with no records and a zero total.
            if (paymentsElement == null)
                return new ADV11Document.PaymentsTable(new List<ADV11Document.PaymentsRecord>(),
                                                       new ADV11Document.Payments(0, 0, 0));
            var list = new List<ADV11Document.PaymentsRecord>();
            ADV11Document.Payments total = null;
            // Each СуммаЗаПериод row whose ТипСтроки is ИТОГО becomes the total, and a later one
            // replaces an earlier one. All other rows become period records in document order.
            // Without an ИТОГО row the total stays null.
            foreach (XmlElement element in paymentsElement.SelectNodes("СуммаЗаПериод"))
            {
                if (SafeGetString(element, xpath.Start("ТипСтроки")) == "ИТОГО")
                    total = SafeGetPayments(element);
                else
                    list.Add(SafeGetPaymentsRecord(element));
            }
            return new ADV11Document.PaymentsTable(list, total);
        }

        private ADV11Document.PaymentsRecord SafeGetPaymentsRecord(XmlElement parentElement)
        {
            // Pairs the row's РасчетныйПериод with its three amounts.
            return new ADV11Document.PaymentsRecord(SafeGetInt(parentElement, xpath.Start("РасчетныйПериод")),
                                                    SafeGetPayments(parentElement));
        }

        /// <summary>
        /// Reads the three amounts under СтраховыеВзносы. The Payments constructor takes them in
        /// the order insurance, accumulative, additional.
        /// </summary>
        private ADV11Document.Payments SafeGetPayments(XmlElement parentElement)
        {
            decimal insurance = SafeGetDecimal(parentElement, xpath.Start("СтраховыеВзносы").A("Страховые"));
            decimal accumulative = SafeGetDecimal(parentElement, xpath.Start("СтраховыеВзносы").A("Накопительные"));
            decimal additional = SafeGetDecimal(parentElement, xpath.Start("СтраховыеВзносы").A("Дополнительные"));
            return new ADV11Document.Payments(insurance, accumulative, additional);
        }

        /// <summary>
        /// Charges are read straight from the ВЕДОМОСТЬ_УПЛАТЫ element as one record: the
        /// ПризнакТарифа text plus the three НачисленияЗаПериод amounts.
        /// </summary>
        private ADV11Document.ChargedRecord SafeGetCharged(XmlElement parentElement)
        {
            decimal insurance = SafeGetDecimal(parentElement, xpath.Start("НачисленияЗаПериод").A("Страховые"));
            decimal accumulative = SafeGetDecimal(parentElement, xpath.Start("НачисленияЗаПериод").A("Накопительные"));
            decimal additional = SafeGetDecimal(parentElement, xpath.Start("НачисленияЗаПериод").A("Дополнительные"));
            return new ADV11Document.ChargedRecord(SafeGetString(parentElement, xpath.Start("ПризнакТарифа")),
                                                   insurance,
                                                   accumulative,
                                                   additional);
        }

        /// <summary>
        /// Maps a document element name to the short form code that the period and correction logic
        /// in this class switches on. Several names collapse into РСВ-1, РСВ-2 or РВ-3. Names not
        /// listed, including null, are returned unchanged.
        /// </summary>
        protected string ConvertFormName(string nameInNewFormat, XmlElement пачкаВходящихДокументов)
        {
            switch (nameInNewFormat)
            {
                case "СТАРЫЕ_ИС_СЗВ-1":
                    return "СЗВ-1";
                case "СТАРЫЕ_ИС_СЗВ-3":
                    return "СЗВ-3";
                case "ИС_СЗВ-4-1":
                    return "СЗВ-4-1";
                case "ИС_СЗВ-4-2":
                    return "СЗВ-4-2";
                case "АНКЕТА_ЗЛ":
                    return "АДВ-1";
                case "ЗАЯВЛЕНИЕ_ОБ_ОБМЕНЕ":
                    return "АДВ-2";
                case "ЗАЯВЛЕНИЕ_О_ДУБЛИКАТЕ":
                    return "АДВ-3";
                case "СВОДНАЯ_ВЕДОМОСТЬ":
                    return "АДВ-10";
                case "ВЕДОМОСТЬ_УПЛАТЫ":
                    return "АДВ-11";
                case "ОПИСЬ_СВЕДЕНИЙ_ПЕРЕДАВАЕМЫХ_СТРАХОВАТЕЛЕМ":
                    return "АДВ-6-2";
                case "СВЕДЕНИЯ_О_СУММЕ_ВЫПЛАТ_И_ВОЗНАГРАЖДЕНИЙ":
                    return "СЗВ-6-3";
                case "СВЕДЕНИЯ_О_СУММЕ_ВЫПЛАТ_О_СТРАХОВЫХ_ВЗНОСАХ_И_СТРАХОВОМ_СТАЖЕ_ЗЛ":
                    return "СЗВ-6-4";
                case "РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_СВ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ_НАЧИНАЯ_С_2013_ГОДА":
                case "РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_СВ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ_НАЧИНАЯ_С_2012_ГОДА":
                case "РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ":
                    return "РСВ-1";
                case "РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_НЕ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ":
                case "РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ГЛАВАМИ_КФХ":
                case "РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ГЛАВАМИ_КФХ_2014":
                    return "РСВ-2";
                case "РАСЧЕТ_ПО_ВЗНОСАМ_ПО_ДОПОЛНИТЕЛЬНОМУ_ТАРИФУ_ЛЭВС":
                case "РАСЧЕТ_ПО_ВЗНОСАМ_НА_ДОПОЛНИТЕЛЬНОЕ_СОЦИАЛЬНОЕ_ОБЕСПЕЧЕНИЕ":
                case "РВ3_2015":
                    return "РВ-3";
                // For this element and for КОНВЕРТАЦИЯ, the form code is not fixed by the name but
                // read from that element's ВидФормы child under the given batch element.
                case "СВЕДЕНИЯ_О_СТРАХОВЫХ_ВЗНОСАХ_И_СТРАХОВОМ_СТАЖЕ_ЗЛ":
                    return SafeGetString(пачкаВходящихДокументов, xpath.Start("СВЕДЕНИЯ_О_СТРАХОВЫХ_ВЗНОСАХ_И_СТРАХОВОМ_СТАЖЕ_ЗЛ").A("ВидФормы"));
                case "СВЕДЕНИЯ_О_СМЕРТИ":
                    return "АДВ-8";
                case "СВЕДЕНИЯ_О_СТРАХОВОМ_СТАЖЕ_ЗЛ_ДЛЯ_УСТАНОВЛЕНИЯ_ПЕНСИИ":
                    return "СПВ-2";
                case "РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ_2014":
                case "РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ_2015":
                    return "РСВ-1";
                case "СВЕДЕНИЯ_О_СУММЕ_ВЫПЛАТ_И_СТРАХОВОМ_СТАЖЕ_ЗЛ":
                    return "РСВ-1 (Раздел 6)";
                case "КОНВЕРТАЦИЯ":
                    return SafeGetString(пачкаВходящихДокументов, xpath.Start("КОНВЕРТАЦИЯ").A("ВидФормы"));
            }
            return nameInNewFormat;
        }

        /// <summary>
        /// Chooses the table by year. Before 2011 only codes 1 and 2 are known, mapping to 2 and 4;
        /// from 2011 codes 1 to 4 map to 5 to 8. For example, code 2 gives 4 for 2010 and 6 for
        /// 2012. Code 3 for 2010 gives 0 because its key is missing.
        /// </summary>
        protected static int GetPeriodForNewPfrMess(int quarterCode, int year)
        {
            int result;
            if (year < 2011)
                кварталКакПолугодие.TryGetValue(quarterCode, out result);
            else
                кварталКакКвартал.TryGetValue(quarterCode, out result);
            return result;
        }

        /// <summary>
        /// The fallback table of SafeGetReportingPeriodv7, keyed by codes 1 to 4.
        /// </summary>
        protected static readonly Dictionary<int, int> кварталКакНарастающийИтог = new Dictionary<int, int>
            {
                {1, 5},
                {2, 2},
                {3, 1},
                {4, 0},
            };

        protected static readonly Dictionary<int, int> кварталКакКвартал = new Dictionary<int, int>
            {
                {1, 5},
                {2, 6},
                {3, 7},
                {4, 8},
            };

        /// <summary>
        /// Keyed by 3, 6, 9, 12 and 0 rather than 1 to 4. It is used for СПВ-2 and РСВ-1 (Раздел
        /// 6), here and in the single-unit reader.
        /// </summary>
        protected static readonly Dictionary<int, int> кварталКакКоличествоМесяцев = new Dictionary<int, int>
            {
                {3, 5},
                {6, 2},
                {9, 1},
                {12, 0},
                {0, 0}
            };

        /// <summary>
        /// Holds both the 1 to 4 keys and the 3, 6, 9, 12 and 0 keys. 1 and 3 both give 5, 2 and 6
        /// both give 2, and 4 and 12 both give 0.
        /// </summary>
        protected static readonly Dictionary<int, int> кварталКакКоличествоМесяцевТерпимыйКОшибкам = new Dictionary<int, int>
            {
                {3, 5},
                {1, 5},
                {6, 2},
                {2, 2},
                {9, 1},
                {12, 0},
                {0, 0},
                {4, 0},
            };

        /// <summary>
        /// Has only codes 1 and 2 and is used for years before 2011.
        /// </summary>
        protected static readonly Dictionary<int, int> кварталКакПолугодие = new Dictionary<int, int>
            {
                {1, 2},
                {2, 4},
            };

        /// <summary>
        /// Lists the form names whose correction type ReadCommonData replaces with the
        /// НомерКорректировки text.
        /// </summary>
        protected static readonly List<string> formsWithCorrections = new List<string> { "РСВ-1" };
        /// <summary>
        /// Set once by the constructor, possibly to null when an element is absent, and read by
        /// this class and by derived readers.
        /// </summary>
        protected XmlElement опись;
        protected XmlElement пачка;
        protected XmlElement составитель;
    }
}
