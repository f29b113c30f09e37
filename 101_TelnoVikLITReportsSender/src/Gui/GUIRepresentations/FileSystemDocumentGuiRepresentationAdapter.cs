/*
 * Stands in for another representation when a document is too large to show: display, opening and
 * printing are off, and only saving remains. Saving copies the document content stream straight to
 * the file, so the wrapped representation's text is never built. Content type, circulation type,
 * signatures, dialog settings and file names are all taken from the wrapped representation, and
 * the alternative view tells the user to save the file to see it.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools.Extensions;

using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class FileSystemDocumentGuiRepresentationAdapter : IDocumentGuiRepresentation
    {
        private readonly IDocumentGuiRepresentation representation;
        private readonly IDocumentContent documentContent;

        public FileSystemDocumentGuiRepresentationAdapter(IDocumentGuiRepresentation representation, IDocumentContent documentContent)
        {
            this.representation = representation;
            this.documentContent = documentContent;
        }

        public IDocumentViewInfo GetDocumentViewInfo()
        {
            // The wrapped view info is asked for each time, but only for its content type; the
            // display text here is always empty.
            return new DocumentViewInfo(representation.GetDocumentViewInfo().ContentType, string.Empty
                , fileName => {
                      // The stream is disposed once the file is written, even if writing throws.
                      using (var stream = documentContent.GetData().GetStream())
                      {
                          stream.WriteToFile(fileName);
                      }
                  });
        }

        public IAlternativeViewInfo GetAlternativeViewInfo()
        {
            var viewInfo = new AlternativeViewInfo("Файл слишком большой", "Чтобы просмотреть документ, сохраните его.");
            viewInfo.AddButton(ViewButtonFactory.CreateSaveButtonData(false));
            return viewInfo;
        }

        public DCType DCType
        {
            get { return representation.DCType; }
        }

        public bool CanDisplay => false;

        public bool CanOpen => false;

        public bool CanSave => true;

        public bool CanPrint => false;

        public IList<ISignature> Signatures => representation.Signatures;

        public SaveFileDialogInfo SaveFileDialogInfo => representation.SaveFileDialogInfo;

        public FilenameInfo FilenameInfo => representation.FilenameInfo;
    }
}
