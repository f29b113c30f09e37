/*
 * Writes the exportable documents of one document circulation to files in a directory chosen by
 * the path provider, and optionally each document's signatures after it. Execute keeps only
 * documents marked exportable whose user type is switched on in the settings' ExportContent map.
 * Each kept document is saved first, because its signature file names are derived from the saved
 * document file. One list of reserved names is created per run and passed to every FileNameCutter
 * call, so whatever is recorded there for earlier files carries over to later documents and
 * signatures in the same run, but not between runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Actions.ExportDC
{
    public class ExportDCCommand : ICommand
    {
        public ExportDCCommand([NotNull] IExportDCSettings settings, IExportDCPathProvider pathProvider, IDC dc)
        {
            this.settings = settings;
            this.pathProvider = pathProvider;
            this.dc = dc;
        }

        public bool IsActual()
        {
            return true;
        }

        public void Execute()
        {
            var reservedFilenames = new List<string>();
            var baseDirectory = pathProvider.GetDirectoryFor(dc);
            ExportDocuments(dc.GetDocuments().Where(d => d.IsExportable), baseDirectory, reservedFilenames);
        }

        public string Description => "Экспорт документооборота";
        public bool OnStopping { get; set; }

        private void ExportDocuments(IEnumerable<IDocument> documents, TelnoVik.LIT.Core.Directory baseDirectory, List<string> reservedFilenames)
        {
            foreach (var document in documents)
            {
                if (IsNeedExportDocument(document.UserType))
                {
                    var exportedDocumentFile = ExportDocument(document, baseDirectory, reservedFilenames);
                    if (settings.ExportSignatures)
                    {
                        ExportSignatures(document, baseDirectory, exportedDocumentFile, reservedFilenames);
                    }
                }
            }
        }

        /// <summary>
        /// A user type missing from the map counts as not exported, and the ContainsKey check keeps
        /// the indexer from being called with a missing key; a type present with false is skipped
        /// too.
        /// </summary>
        private bool IsNeedExportDocument(string userType)
        {
            return settings.ExportContent.ContainsKey(userType) && settings.ExportContent[userType];
        }

        private TelnoVik.LIT.Core.File ExportDocument(IDocument document, TelnoVik.LIT.Core.Directory baseDirectory, List<string> reservedFilenames)
        {
            var targetFile = GetTargetFile(document, baseDirectory, reservedFilenames);
            document.SaveContent(targetFile);
            return targetFile;
        }

        private void ExportSignatures(IDocument document, TelnoVik.LIT.Core.Directory baseDirectory, TelnoVik.LIT.Core.File exportedDocumentFile, IList<string> reservedFilenames)
        {
            foreach (var signature in document.Signatures)
            {
                // The signature name is built from the document file already written, then
                // shortened against the same base directory and reserved list as the documents.
                var signatureFile = pathProvider.GetSignatureFileName(signature, exportedDocumentFile);
                signatureFile = FileNameCutter.GetCuttedFilename(signatureFile, baseDirectory, reservedFilenames);
                var file = baseDirectory.GetFile(signatureFile);
                signature.Content.WriteToFile(file);
            }
        }

        private TelnoVik.LIT.Core.File GetTargetFile(IDocument document, TelnoVik.LIT.Core.Directory baseDirectory, IList<string> reservedFilenames)
        {
            var fileName = pathProvider.GetFilenameFor(document);
            fileName = FileNameCutter.GetCuttedFilename(fileName, baseDirectory, reservedFilenames);
            return baseDirectory.GetFile(fileName);
        }

        private readonly IExportDCSettings settings;
        private readonly IExportDCPathProvider pathProvider;
        private readonly IDC dc;
    }
}
