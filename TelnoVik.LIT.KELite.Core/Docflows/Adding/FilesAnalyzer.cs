// TelnoVik.LIT.KELite.Core.Docflows.Adding: what the files given to add are: read with the formats on the program's
// classification, each file gets its form and the kind of docflow its form goes by; a warrant is told by its XML, a
// pension fund's bunch by the fund's own reader.
using System;
using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Trash;
using log4net;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.ConvertersPFR;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.KELite.Tools.Warrant;

namespace TelnoVik.LIT.KELite.Core.Docflows.Adding
{
    public class FilesAnalyzer : IFilesAnalyzer
    {
        /// <summary>
        /// One logger for all instances, named "Core" rather than after the class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("Core");
        private readonly IFormatsDocumentGetter formatsDocumentGetter;
        private readonly IClassificationProvider classificationProvider;
        private readonly IWarrantTypeDetector warrantTypeDetector;
        private readonly IPfrBunchDescriptorFactory pfrBunchDescriptorFactory;

        public FilesAnalyzer(IFormatsDocumentGetter formatsDocumentGetter, IClassificationProvider classificationProvider, IWarrantTypeDetector warrantTypeDetector,
                             IPfrBunchDescriptorFactory pfrBunchDescriptorFactory)
        {
            this.pfrBunchDescriptorFactory = pfrBunchDescriptorFactory ?? throw new ArgumentNullException(nameof(pfrBunchDescriptorFactory));
            this.formatsDocumentGetter = formatsDocumentGetter ?? throw new ArgumentNullException(nameof(formatsDocumentGetter));
            this.classificationProvider = classificationProvider ?? throw new ArgumentNullException(nameof(classificationProvider));
            this.warrantTypeDetector = warrantTypeDetector ?? throw new ArgumentNullException(nameof(warrantTypeDetector));
        }

        /// <summary>
        /// Each distinct file is analyzed once: a file already in the result, by the dictionary's
        /// equality on IFile, keeps its first properties.
        /// </summary>
        public IDictionary<IFile, IFileProperties> Analyze(IEnumerable<IFile> files)
        {
            if (files == null) throw new ArgumentNullException(nameof(files));
            var result = new Dictionary<IFile, IFileProperties>();
            foreach (var file in files)
                if (!result.ContainsKey(file))
                    result.Add(file, Analyze(file));
            return result;
        }

        /// <summary>
        /// The order matters. An unreadable file gives Unable. Next, a warrant is detected before
        /// any form reading, and then the formats' document and the form version decide the kind.
        /// </summary>
        private IFileProperties Analyze(IFile file)
        {
            byte[] content;
            try
            {
                // Only an IOException turns into Unable; any other failure reading the content
                // reaches the caller.
                content = file.Content;
            }
            catch (IOException exception)
            {
                log.Warn("Не удалось прочитать файл " + file.FullPath, exception);
                return new FileProperties(file.FullPath, null, PossibleDCType.Unable, false);
            }
            // The warrant detector gets its own stream over the read bytes, so a file it
            // recognises never reaches form classification.
            using (var stream = new MemoryStream(content))
                if (warrantTypeDetector.CanDetectWarrantType(stream))
                    return new FileProperties(file.FullPath, "Доверенность", PossibleDCType.Warrant, true);

            // The formats read the file again from its path, not from the bytes read above.
            var document = formatsDocumentGetter.TryGet(DocumentProxyFactory.Create(new TelnoVik.LIT.Core.File(file.FullPath)));
            // The snapshot is taken once, so resolving, the form name and the trash checks all use
            // the same classification.
            var snapshot = classificationProvider.Snapshot;
            // The document's Gfv wins when it parses as an integer, e.g. "5001" gives 5001. A null
            // or non-numeric Gfv, or no document at all, falls back to resolving the content.
            var gfv = document != null && int.TryParse(document.Gfv, out var read) ? read : Resolve(snapshot, content);
            if (gfv == null)
                return document == null ? BunchOrUnable(file) : new FileProperties(file.FullPath, document.FormName, KindOf(document, null), false);
            // The document's form name is preferred, then the classification's form for the
            // version; the name is null when neither exists.
            var formName = document?.FormName ?? (snapshot.Classification.TryGetForm(gfv.Value, out var form) ? form.Name : null);
            var isWarrant = snapshot.ClassificationTrash.IsSomeWarrant(gfv.Value);
            // A version the trash counts as a warrant makes the kind Warrant, whatever KindOf
            // would give.
            return new FileProperties(file.FullPath, formName, isWarrant ? PossibleDCType.Warrant : KindOf(document, snapshot.ClassificationTrash, gfv.Value), isWarrant);
        }

        private static int? Resolve(IClassificationSnapshot snapshot, byte[] content)
        {
            // Any failure of the resolver except OutOfMemoryException means no version, the same
            // as the resolver finding nothing.
            try
            {
                using (var stream = new MemoryStream(content))
                    return snapshot.Resolver.Resolve(stream)?.Id;
            }
            catch (Exception exception) when (!(exception is OutOfMemoryException))
            {
                return null;
            }
        }

        /// <summary>A file the formats don't read: a pension fund's report when it is a bunch of the fund, otherwise unreadable.</summary>
        private IFileProperties BunchOrUnable(IFile file)
        {
            try
            {
                // Only PfrBunchFormatException makes the file Unable; other exceptions from the
                // bunch reader reach the caller.
                var bunch = pfrBunchDescriptorFactory.Create(DocumentProxyFactory.Create(new TelnoVik.LIT.Core.File(file.FullPath)));
                return new FileProperties(file.FullPath, bunch.FormName, PossibleDCType.PfrReport, false);
            }
            catch (PfrBunchFormatException)
            {
                return new FileProperties(file.FullPath, null, PossibleDCType.Unable, false);
            }
        }

        /// <summary>The kind by what the formats read the file as, when the classification does not say.</summary>
        private static PossibleDCType KindOf(KELiteDocument document, IClassificationTrash trash, int gfv = 0)
        {
            // The checks run in order and the first match wins. An ION document or form is
            // therefore AddressedStatement even when the trash also counts it as a tax form. With
            // trash null, only the document's class decides.
            if (document is KELiteIonDocument || document is KELiteIonDocumentOld || trash != null && trash.IsIonForm(gfv))
                return PossibleDCType.AddressedStatement;
            if (trash != null && trash.IsRepresentation(gfv))
                return PossibleDCType.Fns2017Submission;
            if (document is KELitePfrDocument || trash != null && trash.IsPfrForm(gfv))
                return PossibleDCType.PfrReport;
            if (trash != null && trash.IsSfrForm(gfv))
                return PossibleDCType.Sfr;
            if (document is KELiteFssDocument || trash != null && trash.IsFssForm(gfv))
                return PossibleDCType.Fss;
            if (document is KELiteStatDocument || trash != null && trash.IsStatForm(gfv))
                return PossibleDCType.Stat;
            // With no trash, a tax document becomes Fns2016Report. With trash, a format-5 version
            // gives Fns2016Report and any other gives Fns2015Report.
            if (document is KELiteFnsDocument || trash != null && trash.IsFNSForm(gfv))
                return trash != null && !trash.IsFormat5(gfv) ? PossibleDCType.Fns2015Report : PossibleDCType.Fns2016Report;
            // Reached also when the document is null and the trash is null or matches nothing.
            return PossibleDCType.Unknown;
        }
    }
}
