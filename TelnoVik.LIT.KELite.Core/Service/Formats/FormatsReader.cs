// TelnoVik.LIT.KELite.Core.Service.Formats: report files read with the formats parts (092, 093) on the shipped forms
// classification (097): a tax report, an information request, or any report the program recognises, as the windows
// see it.
using System;
using System.IO;
using Kontur.FormsClassification.Core;
using TelnoVik.Formats;
using TelnoVik.Formats.Fns;
using TelnoVik.Formats.Fss;
using TelnoVik.Formats.Ion;
using TelnoVik.Formats.Pfr;
using TelnoVik.Formats.Stat;
using KELiteInputProperties = TelnoVik.LIT.KELite.Core.Data.KELiteInputProperties;
using TelnoVik.LIT.KELite.Tools.Classification;
using TelnoVik.LIT.KELite.Tools.Classification.Data;
using TelnoVik.LIT.KELite.Tools.Data;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.Service.Formats
{
    /// <summary>
    /// Reads a file as the form the classification recognises it to be. The properties of a form collected by rules
    /// are collected locally, the others by the format's own reader. A file that is not of the kind asked for, or
    /// that no form fits, gives a <see cref="DocumentFormatException"/>.
    /// </summary>
    public class FormatsReader : IFormatsDocumentGetter, IFormsClassification
    {
        /// <summary>
        /// This is the one factory mode that every read in this class passes to the formats
        /// factories.
        /// </summary>
        private const DocumentsFactoryMode mode = DocumentsFactoryMode.LocalFlashWithFallback;
        private readonly IClassificationProvider classificationProvider;

        public FormatsReader(IClassificationProvider classificationProvider)
        {
            this.classificationProvider = classificationProvider ?? throw new ArgumentNullException(nameof(classificationProvider));
        }

        /// <summary>A tax report (or a submission's inventory).</summary>
        public FnsDocument ReadFnsDocument(byte[] content, KELiteInputProperties inputProperties)
        {
            // Missing input properties are read as an empty set. The stream is disposed as soon as
            // Create returns, so the factory has to read everything it needs during Create.
            using (var stream = new MemoryStream(content ?? throw new ArgumentNullException(nameof(content))))
                return new FnsDocumentFactory(classificationProvider).Create(stream, (inputProperties ?? new KELiteInputProperties()).GetPropEntries(), mode);
        }

        /// <summary>A request to the information service.</summary>
        public IonDocument ReadIonDocument(byte[] content)
        {
            // Information requests are read without any input properties.
            using (var stream = new MemoryStream(content ?? throw new ArgumentNullException(nameof(content))))
                return new IonDocumentFactory(classificationProvider).Create(stream, null, mode);
        }

        /// <summary>Whether the tax document is a submission of documents (its form's kind of information says so).</summary>
        public bool IsSubmission(FnsDocument document) =>
            classificationProvider.Snapshot.ClassificationTrash.IsRepresentation((document ?? throw new ArgumentNullException(nameof(document))).Gfv);

        /// <summary>
        /// Returns null instead of throwing when the formats cannot read the file or when Describe
        /// does not know the document kind; any other exception from reading still propagates.
        /// </summary>
        public KELiteDocument TryGet(IDocumentProxy documentProxy)
        {
            if (documentProxy == null) throw new ArgumentNullException(nameof(documentProxy));
            IDocument document;
            try
            {
                // DocumentsFactory works out the kind of document from the content, and Describe
                // then matches that concrete type.
                using (var stream = documentProxy.Data.GetStream())
                    document = new DocumentsFactory(classificationProvider).Create(stream, mode: mode);
            }
            catch (DocumentFormatException)
            {
                return null;
            }
            var result = Describe(document);
            if (result == null)
                return null;
            // Form names read from the document win. The classification's names only fill in what
            // Describe left null, and a form unknown to the classification leaves them null.
            var form = classificationProvider.Snapshot.Classification.Forms.TryGetValue(document.Gfv, out var found) ? found : null;
            result.FormName = result.FormName ?? form?.Name;
            result.ShortFormName = result.ShortFormName ?? form?.ShortName;
            // Gfv is kept as its string form.
            result.Gfv = document.Gfv.ToString();
            return result;
        }

        /// <summary>
        /// Any exception from the resolver counts as not an attachment, not only a format error.
        /// form stays null whenever false is returned.
        /// </summary>
        public bool IsNdsAttachment(Stream content, out KELiteForm form)
        {
            form = null;
            var snapshot = classificationProvider.Snapshot;
            Kontur.FormsClassification.Form resolved;
            try
            {
                resolved = snapshot.Resolver.Resolve(content);
            }
            catch (Exception)
            {
                return false;
            }
            // Both an unresolved file and a form that IsNds2015Attachment does not accept give
            // false.
            if (resolved == null || !snapshot.ClassificationTrash.IsNds2015Attachment(resolved.Id))
                return false;
            // The form keeps the classification's id as a string.
            form = new KELiteForm(resolved.Name, resolved.ShortName, resolved.Id.ToString());
            return true;
        }

        /// <summary>
        /// Maps each known document kind to the program's own document type. Any other kind gives
        /// null, which TryGet returns as null.
        /// </summary>
        private static KELiteDocument Describe(IDocument document)
        {
            switch (document)
            {
            case FnsDocument fns:
                // From the additional properties, only the FilenameAttachments entry is carried
                // over.
                return new KELiteFnsDocument
                    {
                        FormName = fns.FormName,
                        ShortFormName = fns.ShortFormName,
                        TaxPayer = TaxPayerOf(fns.TaxPayer),
                        Period = PeriodOf(fns.ReportingPeriod),
                        AdditionalProperties = {FilenameAttachments = fns.AdditionalProperties.GetValueOrDefault("FilenameAttachments")}
                    };
            // Both layouts of information request carry only the tax payer and the period; their
            // form names come from the classification in TryGet.
            case IonDocument ion:
                return new KELiteIonDocument {TaxPayer = TaxPayerOf(ion.TaxPayer), Period = PeriodOf(ion.Period)};
            case IonDocumentOld ionOld:
                return new KELiteIonDocumentOld {TaxPayer = TaxPayerOf(ionOld.TaxPayer), Period = PeriodOf(ionOld.Period)};
            // PfrDocument and FssDocument hold Inn, Kpp and the name as flat fields, so the payer
            // is built here instead of by TaxPayerOf.
            case PfrDocument pfr:
                return new KELitePfrDocument
                    {
                        FormName = pfr.FormName,
                        OrgName = pfr.OrgName,
                        TaxPayer = new KELiteTaxPayer {Inn = pfr.Inn, Kpp = pfr.Kpp, FullName = pfr.OrgName},
                        Period = PeriodOf(pfr.ReportingPeriod)
                    };
            case FssDocument fss:
                return new KELiteFssDocument
                    {
                        FormName = fss.FormName,
                        ShortFormName = fss.ShortFormName,
                        TaxPayer = new KELiteTaxPayer {Inn = fss.Inn, Kpp = fss.Kpp, FullName = fss.Name},
                        Period = PeriodOf(fss.ReportingPeriod)
                    };
            // A StatDocument gets no tax payer.
            case StatDocument stat:
                return new KELiteStatDocument {FormName = stat.FormName, ShortFormName = stat.ShortFormName, Period = PeriodOf(stat.ReportingPeriod)};
            default:
                return null;
            }
        }

        /// <summary>
        /// A missing payer becomes an empty one, so this helper never returns null, while PeriodOf
        /// keeps a missing period as null.
        /// </summary>
        private static KELiteTaxPayer TaxPayerOf(TaxPayer taxPayer) =>
            taxPayer == null ? new KELiteTaxPayer() : new KELiteTaxPayer {Inn = taxPayer.Inn, Kpp = taxPayer.Kpp, FullName = taxPayer.FullName};

        private static KELiteDatePeriod PeriodOf(DatePeriod period) => period == null ? null : new KELiteDatePeriod {Begin = period.Begin, End = period.End};
    }
}
