/*
 * Builds an FnsDocument from a stream by passing the work to the general DocumentsFactory and then
 * checking what comes back. Both public Create overloads end in GetFnsDocument. It asks the
 * wrapped factory to parse the content with the given extra properties, mode, log and properties
 * scenario. The result is accepted only if its DocType is Fns and it really is an FnsDocument;
 * otherwise DocumentFormatException is thrown with the form id (Gfv) in its message.
 */
using System.Collections.Generic;
using System.IO;

using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;

using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats.Fns
{
    public class FnsDocumentFactory : IDocumentsFactory<FnsDocument>
    {
        private readonly DocumentsFactory documentsFactory;

        public FnsDocumentFactory(IClassificationProvider classificationProvider)
        {
            documentsFactory = new DocumentsFactory(classificationProvider);
        }

        public FnsDocument Create(Stream content, string propertiesScenario = null)
        {
            // The short overload passes no extra properties, the default mode and no log.
            return Create(content, default(IEnumerable<PropEntry>), default(DocumentsFactoryMode), default(ILog), propertiesScenario);
        }

        public FnsDocument Create(Stream content, IEnumerable<PropEntry> additionalProperties,
                                  DocumentsFactoryMode mode = DocumentsFactoryMode.Default, ILog log = null, string propertiesScenario = null)
        {
            return GetFnsDocument(content, additionalProperties, mode, log, propertiesScenario);
        }

        private FnsDocument GetFnsDocument(Stream content, IEnumerable<PropEntry> additionalProperties, DocumentsFactoryMode mode, ILog log, string scenario)
        {
            // scenarioName is always null here; the caller's properties scenario travels in the
            // last argument instead.
            var doc = documentsFactory.Create(content, additionalProperties, scenarioName: null, mode, log, scenario);
            var fnsDoc = doc as FnsDocument;

            if (doc.DocType != DocumentType.Fns || fnsDoc == null)
                throw new DocumentFormatException(string.Format("Неверный формат документа. Файл не является документом ФНС или поврежден. FormId={0}", doc.Gfv));
            return fnsDoc;
        }
    }
}
