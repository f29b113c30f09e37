/*
 * Produces ION requests by handing the stream to a DocumentsFactory built from the classification
 * provider. The result is accepted only if it is an IonDocument whose DocType is Ion; anything
 * else becomes a DocumentFormatException.
 */
using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats.Ion
{
    public class IonDocumentFactory : IDocumentsFactory<IonDocument>
    {
        public IonDocumentFactory(IClassificationProvider classificationProvider)
        {
            documentsFactory = new DocumentsFactory(classificationProvider);
        }

        public IonDocument Create(Stream content, string propertiesScenario = null)
        {
            // Short form: no extra properties, Normal mode and no log.
            return Create(content, null, DocumentsFactoryMode.Normal, null, propertiesScenario);
        }

        public IonDocument Create(Stream content, IEnumerable<PropEntry> additionalProperties, DocumentsFactoryMode mode = DocumentsFactoryMode.Normal, ILog log = null, string propertiesScenario = null)
        {
            return GetIonDocument(content, additionalProperties, mode, log, propertiesScenario);
        }

        private IonDocument GetIonDocument(Stream content, IEnumerable<PropEntry> additionalProperties, DocumentsFactoryMode mode, ILog log, string propertiesScenario)
        {
            var document = documentsFactory.Create(content, additionalProperties, null, mode, log, propertiesScenario);

            var ionDocument = document as IonDocument;
            // Both checks must pass, so an object reporting DocType Ion but of another class is
            // rejected, and so is an IonDocument with another DocType. The message carries its Gfv
            // for diagnosis.
            if (document.DocType != DocumentType.Ion || ionDocument == null)
                throw new DocumentFormatException(string.Format("Неверный формат документа. Документ не является запросом ИОН или повреждён. FormId={0}", document.Gfv));

            return ionDocument;
        }

        private readonly DocumentsFactory documentsFactory;
    }
}
