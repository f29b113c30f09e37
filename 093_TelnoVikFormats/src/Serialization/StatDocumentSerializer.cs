/*
 * Converts a StatDocument to and from XML. Deserialize reads fourteen fields from the root element
 * and hands them to the StatDocument constructor, which then applies its own defaults for the
 * short form name, Gfv and DocType. The report type has its own reader and writer. These map the
 * StatDocumentType members to the lowercase names report, draft, otchets and unknown, so a written
 * value reads back as the same member.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TelnoVik.Formats.Stat;

namespace TelnoVik.Formats.Serialization
{
    public class StatDocumentSerializer : AbstractDocumentSerializer<StatDocument>
    {
        public override StatDocument Deserialize(XmlDocument document)
        {
            if (document == null)
                throw new ArgumentNullException();

            var documentElement = document.DocumentElement;
            var formName = StringDeserialize(documentElement, "formName");
            var shortFormName = StringDeserialize(documentElement, "shortFormName");
            var periodCode = IntDeserialize(documentElement, "periodCode");
            var periodCodeString = StringDeserialize(documentElement, "periodCodeString");
            var periodDescription = StringDeserialize(documentElement, "periodDescription");
            var reportingPeriod = DatePeriodDeserialize(documentElement, "reportingPeriod");
            var okpo = StringDeserialize(documentElement, "okpo");
            var okud = StringDeserialize(documentElement, "okud");
            var idf = StringDeserialize(documentElement, "idf");
            var idp = StringDeserialize(documentElement, "idp");
            var reportType = StatReportTypeDeserialize(documentElement, "reportType");
            var fileName = StringDeserialize(documentElement, "fileName");
            var gfv = IntDeserialize(documentElement, "gfv");
            var additionalProperties = DeserializeAdditionalProperties(documentElement, "additionalProperties");
            // The arguments follow the constructor's order, not read order: reportingPeriod comes
            // before periodDescription, and additionalProperties before gfv. A gfv of 0 lets the
            // constructor fall back to a "Gfv" additional property.
            return new StatDocument(formName, shortFormName, periodCode,
                                    periodCodeString,
                                    reportingPeriod, periodDescription, okpo,
                                    okud, idf, idp, reportType, fileName,
                                    additionalProperties, gfv);
        }

        protected override string DocumentType
        {
            get { return "statDocument"; }
        }

        protected override Dictionary<string, SerializeDelegate> GetSerializers()
        {
            // docType is written but not read back, because the StatDocument constructor always
            // sets DocType itself.
            return new Dictionary<string, SerializeDelegate>
                {
                    {"formName", StringSerialize},
                    {"shortFormName", StringSerialize},
                    {"periodCode", IntSerialize},
                    {"periodCodeString", StringSerialize},
                    {"reportingPeriod", DatePeriodSerialize},
                    {"periodDescription", StringSerialize},
                    {"okpo", StringSerialize},
                    {"okud", StringSerialize},
                    {"idf", StringSerialize},
                    {"idp", StringSerialize},
                    {"reportType", StatReportTypeSerialize},
                    {"fileName", StringSerialize},
                    {"additionalProperties", SerializeAdditionalProperties},
                    {"gfv", StringSerialize},
                    {"docType", StringSerialize}
                };
        }

        /// <summary>
        /// Maps the text of the named element to a StatDocumentType. A missing element or
        /// unrecognized text gives Unknown rather than an error. Matching ignores case, so "Draft"
        /// and "DRAFT" both give Draft.
        /// </summary>
        private StatDocumentType StatReportTypeDeserialize(XmlElement documentElement, string s)
        {
            try
            {
                var node = FindXmlElementByTagName(documentElement, s);
                if (node == null) return StatDocumentType.Unknown;
                switch (node.InnerText.ToLower())
                {
                    case "report":
                        return StatDocumentType.Report;
                    case "draft":
                        return StatDocumentType.Draft;
                    case "otchets":
                        return StatDocumentType.Bunch;
                    default:
                        return StatDocumentType.Unknown;
                }
            }
            catch (Exception e)
            {
                // Any failure while finding or reading the element, including one from the lookup
                // helper, is rethrown as a FormatException that names the field and keeps the
                // original as the inner exception.
                throw new FormatException(string.Format("Ошибка при попытке распарсить поле '{0}'.", s), e);
            }
        }

        /// <summary>
        /// A null value writes no element. Bunch is written as "otchets", the name the reader maps
        /// back to Bunch.
        /// </summary>
        private void StatReportTypeSerialize(XmlElement targetDocument, string fieldName, object fieldValue)
        {
            if (fieldValue == null)
                return;
            var xmlElement = targetDocument.OwnerDocument.CreateElement(fieldName);
            // The element is created before the type check, so a value of the wrong type throws
            // after creation but before anything is appended to the target.
            if (!(fieldValue is StatDocumentType))
                throw new ApplicationException("Несоответсвие типа сериализуемого объекта типу сериализатора.");
            var value = (StatDocumentType)fieldValue;
            string rootsFormType;
            switch (value)
            {
                case StatDocumentType.Report:
                    rootsFormType = "report";
                    break;
                case StatDocumentType.Draft:
                    rootsFormType = "draft";
                    break;
                case StatDocumentType.Bunch:
                    rootsFormType = "otchets";
                    break;
                // Unknown is written as "unknown", which the reader's default branch maps back to
                // Unknown, so all four members survive a round trip.
                case StatDocumentType.Unknown:
                    rootsFormType = "unknown";
                    break;
                default:
                    // Reached only for a value outside the four named members, such as an integer
                    // cast to the enum.
                    throw new ApplicationException("Неизвестный тип документа статистики.");
            }

            xmlElement.InnerText = rootsFormType;
            targetDocument.AppendChild(xmlElement);
        }
    }
}
