/*
 * Reads an IonDocument field by field from the root element of an XML document, and lists the
 * element writers for writing one back, keyed by the same seven names. Deserialize pulls a period,
 * two code strings, three taxpayer blocks and the additional property list by tag name. It then
 * takes the classification trash from the provider's snapshot, which is read anew on every call
 * rather than once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Kontur.FormsClassification.Core;
using TelnoVik.Formats.Ion;

namespace TelnoVik.Formats
{
    public class IonDocumentSerializer : AbstractDocumentSerializer<IonDocument>
    {
        private readonly IClassificationProvider classificationProvider;

        public IonDocumentSerializer(IClassificationProvider classificationProvider)
        {
            this.classificationProvider = classificationProvider;
        }

        public override IonDocument Deserialize(XmlDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            var documentElement = document.DocumentElement;
            var period = DatePeriodDeserialize(documentElement, "period");
            var ifnsCode = StringDeserialize(documentElement, "ifnsCode");
            var mriCode = StringDeserialize(documentElement, "mriCode");
            var taxPayer = TaxPayerDeserialize(documentElement, "taxPayer");
            var sender = TaxPayerDeserialize(documentElement, "sender");
            var senderInside = TaxPayerDeserialize(documentElement, "senderInside");
            var additionalProperties = DeserializeAdditionalProperties(documentElement, "additionalProperties");
            // The last two arguments are fixed as 0 and null for every deserialized document;
            // nothing in the XML feeds them.
            return new IonDocument(classificationProvider.Snapshot.ClassificationTrash, period, ifnsCode, mriCode, taxPayer, sender, senderInside, additionalProperties, 0, null);
        }

        protected override string DocumentType
        {
            get { return "IonDocument"; }
        }

        protected override Dictionary<string, SerializeDelegate> GetSerializers()
        {
            // The keys match the tag names Deserialize reads, so each written field can be found
            // again under the same name.
            return new Dictionary<string, SerializeDelegate>
                {
                    {"period", DatePeriodSerialize},
                    {"ifnsCode", StringSerialize},
                    {"mriCode", StringSerialize},
                    {"taxPayer", TaxPayerSerialize},
                    {"sender", TaxPayerSerialize},
                    {"senderInside", TaxPayerSerialize},
                    {"additionalProperties", SerializeAdditionalProperties}
                };
        }
    }
}
