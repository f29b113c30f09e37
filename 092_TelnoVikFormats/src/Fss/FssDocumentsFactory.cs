/*
 * Produces FSS documents by handing the stream to a DocumentsFactory built from the classification
 * provider. The result is accepted only if it is an FssDocument whose DocType is Fss; anything
 * else becomes a DocumentFormatException.
 */
using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats.Fss
{
    public class FssDocumentsFactory : IDocumentsFactory<FssDocument>
    {
        public FssDocumentsFactory(IClassificationProvider classificationProvider)
        {
            documentsFactory = new DocumentsFactory(classificationProvider);
        }

        public FssDocument Create(Stream content, string propertiesScenario = null)
        {
            // Short form: no extra properties, Normal mode and no log.
            return Create(content, null, DocumentsFactoryMode.Normal, null, propertiesScenario);
        }

        public FssDocument Create(Stream content, IEnumerable<PropEntry> additionalProperties, DocumentsFactoryMode mode = DocumentsFactoryMode.Normal, ILog log = null, string propertiesScenario = null)
        {
            return GetFssDocument(content, additionalProperties, mode, log, propertiesScenario);
        }

        private FssDocument GetFssDocument(Stream content, IEnumerable<PropEntry> additionalProperties, DocumentsFactoryMode mode, ILog log, string propertiesScenario)
        {
            var document = documentsFactory.Create(content, additionalProperties, null, mode, log, propertiesScenario);

            var fssDocument = document as FssDocument;
            // Both checks must pass, so an object reporting DocType Fss but of another class is
            // rejected, and so is an FssDocument with another DocType. The message carries its Gfv
            // for diagnosis.
            if (document.DocType != DocumentType.Fss || fssDocument == null)
                throw new DocumentFormatException(string.Format("Неверный формат документа. Файл не является документом ФСС или поврежден. FormId={0}", document.Gfv));

            return fssDocument;
        }
        
        private readonly DocumentsFactory documentsFactory;
    }
}
