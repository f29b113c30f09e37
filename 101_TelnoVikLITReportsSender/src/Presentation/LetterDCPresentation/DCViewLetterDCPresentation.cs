/*
 * Builds the document tree for a single letter circulation. GetMap assigns a small image to each
 * letter document type and is handed to the base class when the presentation is constructed.
 * CreateNodes then creates a builder from that image map and the caller's image collection. It
 * adds the circulation's documents in the order LetterDCDocumentsOrder defines and returns the
 * resulting nodes.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;
using TelnoVik.LIT.ReportsSender.Views;
using PfrLetter = TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;

namespace TelnoVik.LIT.ReportsSender.Presentation.LetterDCPresentation
{
    internal class DCViewLetterDCPresentation : DCViewPresentation
    {
        public DCViewLetterDCPresentation()
            : base(GetMap())
        {
        }

        public override TreeNode[] CreateNodes(IImageCollectionExtended imageCollection, IDC dc)
        {
            var builder = CreateBuilder(ImageMap, imageCollection);
            // The document order comes from LetterDCDocumentsOrder, so a change there changes the
            // order of nodes in the tree.
            builder.AddNodes(null, dc, new LetterDCDocumentsOrder().GetDocuments(), true);
            return builder.GetNodes();
        }

        [NotNull]
        private static IDocumentImageMap GetMap()
        {
            var map = new DocumentImageMap();
            map.Add<LetterDocument>(ReportsSenderImagesAccessor.StatusChecking.Small);
            map.Add<LetterAttachmentDocument>(ReportsSenderImagesAccessor.DocumentTypeReport.Small);
            map.Add<LetterConfirmationDocument>(ReportsSenderImagesAccessor.DocumentTypeConfirmation.Small);
            map.Add<LetterUnknownDocument>(ReportsSenderImagesAccessor.SimpleDocument.Small);
            // The PFR acknowledgement document reuses the status-checking image of the main letter
            // document.
            map.Add<PfrLetter.PfrLetterAcknowledgementDocument>(ReportsSenderImagesAccessor.StatusChecking.Small);
            return map;
        }
    }
}
