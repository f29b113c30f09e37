/*
 * Builds PFR documents from a stream by handing the work to a shared DocumentsFactory and then
 * checking that the result is a PfrDocument of the declaration type. It also works out a file name
 * for a PFR document. Both Create overloads end in GetPfrDocument, and the short overload uses
 * server mode with no extra properties and no log.
 */
using System.Collections.Generic;
using System.IO;

using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;

using TelnoVik.LIT.DOM.Documents;
using TelnoVik.LIT.DOM.Documents.PFR;
using TelnoVik.LIT.DOM.Documents.PFR.Tools;

using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats.Pfr
{
    public class PfrDocumentsFactory : IDocumentsFactory<PfrDocument>
    {
        /// <summary>
        /// Created once per factory from the given classification provider and reused by every
        /// Create call.
        /// </summary>
        private readonly DocumentsFactory documentsFactory;

        public PfrDocumentsFactory(IClassificationProvider classificationProvider)
        {
            documentsFactory = new DocumentsFactory(classificationProvider);
        }

        public PfrDocument Create(Stream content, string propertiesScenario = null)
        {
            return Create(content, null, DocumentsFactoryMode.Server, null, propertiesScenario);
        }

        public PfrDocument Create(
            Stream content,
            IEnumerable<PropEntry> additionalProperties,
            DocumentsFactoryMode mode = DocumentsFactoryMode.Server,
            ILog log = null,
            string propertiesScenario = null)
        {
            return GetPfrDocument(content, additionalProperties, mode, log, propertiesScenario);
        }

        private PfrDocument GetPfrDocument(
            Stream content,
            IEnumerable<PropEntry> additionalProperties,
            DocumentsFactoryMode mode,
            ILog log,
            string propertiesScenario)
        {
            var document = documentsFactory.Create(content, additionalProperties, null, mode, log, propertiesScenario);
            var result = document as PfrDocument;
            // Either failed check rejects the document: a declaration that is not a PfrDocument,
            // or a PfrDocument of another type. The message carries the form id (Gfv).
            if (document.DocType != DocumentType.DeclarationPFRSFR || result == null)
                throw new DocumentFormatException(
                    string.Format("Неверный формат документа. Файл не является документом ПФР или поврежден. FormId={0}", document.Gfv));
            return result;
        }

        public static string GetFilename(IPFRDocument document, IEnumerable<PropEntry> inputProperties)
        {
            // Only documents implementing IEDPFRDocument get a name generated from the UpfrCode
            // input property and their own fields. Any other document keeps its FileName, and a
            // null inputProperties passes null as UpfrCode.
            var edDocument = document as IEDPFRDocument;
            if (edDocument == null)
                return document.FileName;
            return EdPfrFilenameGenerator.Generate(
                inputProperties?.GetValueOrDefault("UpfrCode"),
                edDocument.FormName,
                edDocument.PFRRegistrationNumber,
                edDocument.DocumentDateTime,
                edDocument.DocumentId
            );
        }
    }
}
