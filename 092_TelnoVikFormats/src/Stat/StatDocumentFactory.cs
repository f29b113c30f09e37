/*
 * Builds stat documents from a stream, first through the shared DocumentsFactory with the "stat"
 * profile. When that fails because the form cannot be resolved, a fallback reads the report
 * without a resolved form. In client mode the fallback goes through LocalPropertiesProvider and
 * FlashStatPropertiesGetter; in server mode it parses the XML with StatPropertiesGetter. Any other
 * failure is rethrown unchanged.
 */
using System.Collections.Generic;
using System.IO;

using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;

using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats.Stat
{
    public class StatDocumentFactory : IDocumentsFactory<StatDocument>
    {
        /// <summary>
        /// Kept for the server-mode fallback, which builds a StatPropertiesGetter from it.
        /// </summary>
        private readonly IClassificationProvider classificationProvider;
        private readonly DocumentsFactory documentsFactory;
        private readonly LocalPropertiesProvider localPropertiesProvider;

        public StatDocumentFactory(IClassificationProvider classificationProvider)
        {
            this.classificationProvider = classificationProvider;
            documentsFactory = new DocumentsFactory(classificationProvider);
            localPropertiesProvider = new LocalPropertiesProvider(classificationProvider);
        }

        public StatDocument Create(Stream content, string propertiesScenario = null)
        {
            return Create(content, null, DocumentsFactoryMode.Server, null, propertiesScenario);
        }

        public StatDocument Create(
            Stream content,
            IEnumerable<PropEntry> additionalProperties,
            DocumentsFactoryMode mode = DocumentsFactoryMode.Server,
            ILog log = null,
            string propertiesScenario = null)
        {
            return GetStatDocument(content, additionalProperties, propertiesScenario, mode, log);
        }

        private StatDocument GetStatDocument(
            Stream content,
            IEnumerable<PropEntry> additionalProperties,
            string propertiesScenario,
            DocumentsFactoryMode mode = DocumentsFactoryMode.Server,
            ILog log = null)
        {
            try
            {
                var document = documentsFactory.Create(content, additionalProperties, "stat", mode, log, propertiesScenario);
                var result = document as StatDocument;
                // Rejects a result that is not a StatDocument, has another type, or has an Unknown
                // report type. This exception has no inner exception, so the catch below rethrows
                // it instead of falling back.
                if (document.DocType != DocumentType.ReportsPFRSFR || result == null || result.ReportType == StatDocumentType.Unknown)
                    throw new DocumentFormatException(string.Format("Неверный формат документа. Файл не является документом ГКС или поврежден. FormId={0}", document.Gfv));
                return result;
            }
            catch (DocumentFormatException exception)
            {
                // Only a DocumentFormatException caused by a ResolveException leads to the
                // fallback. `throw;` keeps the original stack trace for all other failures.
                if (!(exception.InnerException is Kontur.FormsClassification.Resolver.ResolveException))
                    throw;
                if (mode == DocumentsFactoryMode.Client)
                {
                    var flashStatFormId = 400101;
                    var properties = localPropertiesProvider.Get(content, flashStatFormId, null, null);
                    // The form id is passed as gfv together with a null shortFormName, so
                    // FlashStatPropertiesGetter resets gfv to 0. The result therefore has null
                    // form names and takes OKPO from UniversalOkpo.
                    var stat = FlashStatPropertiesGetter.GetDocument(flashStatFormId, null, null, properties.ToNameValueCollection());
                    if (stat.ReportType == StatDocumentType.Unknown)
                        throw new DocumentFormatException("Неверный формат документа. Файл не является документом ГКС или поврежден.");
                    return stat;
                }
                // Gfv 0 is given because no form was resolved. The report type comes from the root
                // element name, and an Unknown type is rejected as above.
                var propGetter = new StatPropertiesGetter(classificationProvider, 0, content);
                if (propGetter.ReportType == StatDocumentType.Unknown)
                    throw new DocumentFormatException("Неверный формат документа. Файл не является документом ГКС или поврежден.");
                return new StatDocument(
                    null,
                    null,
                    propGetter.PeriodCode,
                    propGetter.PeriodCodeString,
                    propGetter.Period,
                    propGetter.PeriodDescription,
                    propGetter.Okpo,
                    propGetter.Okud,
                    propGetter.Idf,
                    propGetter.Idp,
                    propGetter.ReportType,
                    propGetter.FileName,
                    propGetter.AdditionalProperties,
                    0);
            }
        }
    }
}
