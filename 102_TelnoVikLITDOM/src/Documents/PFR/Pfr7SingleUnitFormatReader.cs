/*
 * Reads CommonData from a format-7 file whose batch holds a single document element instead of an
 * inventory. Batch, department-batch and unit numbers come from the parsed file name. Form name,
 * registration number, employer, ИНН and КПП come from the document element itself, each tried
 * under several alternative names. The reporting period is decoded only for the РСВ, РВ-3 and СПВ
 * forms, and the calculating period is always 0.
 */
using System.Collections.Generic;
using System.Xml;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal class Pfr7SingleUnitFormatReader : Pfr7Reader
    {
        public Pfr7SingleUnitFormatReader(XmlDocument doc, XPath xpath, XmlNamespaceManager xmlnsManager)
            : base(doc, xpath, xmlnsManager)
        {
            // Runs after the base constructor has set пачка. The element selected from it by the
            // All path is treated as the single document, and a derived reader may replace it.
            единичныйДокумент = SafeSelect(пачка, xpath.New().All());
        }

        public override CommonData ReadCommonData()
        {
            PfrFilename filenameInfo;
            // The parsed file name supplies BatchNumber, UnitBatchNumber and UnitNumber below.
            PfrFilename.TryParse(GetFileName(), out filenameInfo);

            // The document element's own local name is the name to convert; for example, an
            // element named ВЕДОМОСТЬ_УПЛАТЫ becomes АДВ-11.
            string formName = ConvertFormName(единичныйДокумент.Return(d => d.LocalName), пачка);
            // The correction number decides FormType. If it is missing, does not parse, or parses
            // to 0, the form is Исходная; any other integer, such as 1, makes it Корректирующая.
            // The raw text is kept as the CorrectionType expansion.
            string correctionNumber = SafeGetString(единичныйДокумент, xpath.New().Or("НомерКорректировки", "НомерКорр"));
            int number;
            int.TryParse(correctionNumber, out number);

            // QuantityOfDocuments is 1 when a document element was found and 0 otherwise.
            return new CommonData
                {
                    FileName = GetFileName(),
                    FormName = formName,
                    QuantityOfDocuments = единичныйДокумент == null ? 0 : 1,
                    BatchNumber = filenameInfo.DeckNumber,
                    UnitBatchNumber = filenameInfo.DepartmentDeckNumber,
                    PFRRegistrationNumber = SafeGetString(единичныйДокумент, xpath.New().Or("РегистрационныйНомерПФР", "РегистрационныйНомер", "РегНомерПФР")),
                    EmployerName = SafeGetString(единичныйДокумент, xpath.New().Or("НаименованиеОрганизации", "НаименованиеКраткое")),
                    Inn = SafeGetString(единичныйДокумент, xpath.New().Or("ИНН", "ИННсимвольный")),
                    Kpp = SafeGetString(единичныйДокумент, xpath.Start("КПП")),
                    UnitNumber = filenameInfo.DepartmentId,
                    ReportingPeriod = GetReportingPeriod(единичныйДокумент, formName),
                    CalculatingPeriod = 0,
                    FormType = number == 0
                                   ? new PFRDocument.AbbreviatedValue("ИСХД", "Исходная")
                                   : new PFRDocument.AbbreviatedValue("КОРР", "Корректирующая"),
                    CorrectionType = new PFRDocument.AbbreviatedValue("", correctionNumber),
                    Format = PfrFormat.Format7
                };
        }

        private ReportingPeriod GetReportingPeriod(XmlElement единичныйДокумент, string formName)
        {
            // РСВ-1, РСВ-2 and РВ-3 take КодОтчетногоПериода and КалендарныйГод. СПВ-1 and СПВ-2
            // take Квартал and Год under ОтчетныйПериод. Any other form gets a null reporting
            // period here.
            switch (formName)
            {
                case "РСВ-1":
                case "РСВ-2":
                case "РВ-3":
                    return ReportingPeriodForRsv(SafeGetInt(единичныйДокумент, xpath.Start("КодОтчетногоПериода")), SafeGetInt(единичныйДокумент, xpath.Start("КалендарныйГод")));
                case "СПВ-1":
                    return ReportingPeriodForSpv1(SafeGetInt(единичныйДокумент, xpath.Start("ОтчетныйПериод").A("Квартал")), SafeGetInt(единичныйДокумент, xpath.Start("ОтчетныйПериод").A("Год")));
                case "СПВ-2":
                    return ReportingPeriodForSpv2(SafeGetInt(единичныйДокумент, xpath.Start("ОтчетныйПериод").A("Квартал")), SafeGetInt(единичныйДокумент, xpath.Start("ОтчетныйПериод").A("Год")));
                default:
                    return null;
            }
        }

        private static ReportingPeriod ReportingPeriodForRsv(int кодОтчетногоПериода, int год)
        {
            int period;
            rsvPeriodCodeToPeriod.TryGetValue(кодОтчетногоПериода, out period);
            return ReportingPeriod.Create(period, год, true);
        }

        private static ReportingPeriod ReportingPeriodForSpv2(int кодОтчетногоПериода, int год)
        {
            int countMonth;
            кварталКакКоличествоМесяцев.TryGetValue(кодОтчетногоПериода, out countMonth);
            return ReportingPeriod.Create(countMonth, год, true);
        }

        /// <summary>
        /// Uses the same year-dependent table as the base reader, so code 1 gives 2 before 2011 and
        /// 5 from 2011 on.
        /// </summary>
        private static ReportingPeriod ReportingPeriodForSpv1(int кодОтчетногоПериода, int год)
        {
            return ReportingPeriod.Create(GetPeriodForNewPfrMess(кодОтчетногоПериода, год), год, true);
        }

        /// <summary>
        /// Has the same keys and values as кварталКакКоличествоМесяцев. Code 9 gives period 1, and
        /// an unlisted code such as 5 gives 0.
        /// </summary>
        private static readonly Dictionary<int, int> rsvPeriodCodeToPeriod = new Dictionary<int, int>
            {
                {3, 5},
                {6, 2},
                {9, 1},
                {12, 0},
                {0, 0},
            };

        protected XmlElement единичныйДокумент;
    }
}
