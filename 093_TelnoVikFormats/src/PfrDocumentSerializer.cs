/*
 * Converts a PfrDocument to and from XML. Deserialize reads eleven fields by tag name from the
 * root element and passes them to the PfrDocument constructor. GetSerializers maps fourteen
 * element names to writer delegates. The names format, gfv and docType appear only on the write
 * side and are not read back here.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using TelnoVik.Formats.Pfr;

namespace TelnoVik.Formats
{
    public class PfrDocumentSerializer : AbstractDocumentSerializer<PfrDocument>
    {
        public override PfrDocument Deserialize(XmlDocument document)
        {
            // A null document is rejected before DocumentElement is touched, and the exception
            // carries no parameter name.
            if (document == null)
                throw new ArgumentNullException();

            var documentElement = document.DocumentElement;

            var fileName = StringDeserialize(documentElement, "fileName");
            var formName = StringDeserialize(documentElement, "formName");
            var bunchNumber = IntDeserialize(documentElement, "bunchNumber");
            var reportingPeriod = DatePeriodDeserialize(documentElement, "reportingPeriod");
            var regNumber = StringDeserialize(documentElement, "regNumber");
            var correctionType = StringDeserialize(documentElement, "correctionType");
            var formType = StringDeserialize(documentElement, "formType");
            var additionalProperties = DeserializeAdditionalProperties(documentElement, "additionalProperties");
            var orgName = StringDeserialize(documentElement, "orgName");
            var inn = StringDeserialize(documentElement, "inn");
            var kpp = StringDeserialize(documentElement, "kpp");
            // The 0 sits between the property list and orgName and is not taken from the XML;
            // every other argument is a value read above, passed in the order it was read.
            return new PfrDocument(fileName, formName, bunchNumber,
                                   reportingPeriod, regNumber, correctionType,
                                   formType, additionalProperties, 0, orgName, inn, kpp);
        }

        protected override string DocumentType
        {
            get { return "pfrDocument"; }
        }

        protected override Dictionary<string, SerializeDelegate> GetSerializers()
        {
            // Each key is paired with a writer: reportingPeriod with the period writer,
            // additionalProperties with the property-list writer, and all the rest with the string
            // writer.
            return new Dictionary<string, SerializeDelegate>
                {
                    {"fileName", StringSerialize},
                    {"formName", StringSerialize},
                    {"bunchNumber", StringSerialize},
                    {"reportingPeriod", DatePeriodSerialize},
                    {"regNumber", StringSerialize},
                    {"correctionType", StringSerialize},
                    {"formType", StringSerialize},
                    {"format", StringSerialize},
                    {"additionalProperties", SerializeAdditionalProperties},
                    {"gfv", StringSerialize},
                    {"docType", StringSerialize},
                    {"orgName", StringSerialize},
                    {"inn", StringSerialize},
                    {"kpp", StringSerialize}
                };
        }
    }
}
