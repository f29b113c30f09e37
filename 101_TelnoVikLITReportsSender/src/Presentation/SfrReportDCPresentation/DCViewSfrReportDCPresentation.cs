/*
 * Builds the document tree shown for one SFR report circulation. GetMap creates, once per
 * presenter, a map from document type to icon, and that map goes to the base class. CreateNodes
 * takes a builder from the base class using that map and adds the circulation's documents in the
 * order SfrDCDocumentsOrder returns them. It then returns the finished nodes.
 */
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;

namespace TelnoVik.LIT.ReportsSender.Presentation.SfrReportDCPresentation
{
    public class DCViewSfrReportDCPresentation : DCViewPresentation
    {
        public DCViewSfrReportDCPresentation()
            : base(GetMap())
        {
        }

        public override TreeNode[] CreateNodes(IImageCollectionExtended imageCollection, IDC dc)
        {
            DocumentsTreeBuilder builder = CreateBuilder(ImageMap, imageCollection);
            // The document list and its order come from SfrDCDocumentsOrder, so the node order is
            // decided there, not here.
            builder.AddNodes(null, dc, new SfrDCDocumentsOrder().GetDocuments(), false);
            return builder.GetNodes();
        }

        private static IDocumentImageMap GetMap()
        {
            // Most types get a fixed small icon. Printed forms and provider protocols instead get
            // a delegate, so their icon is computed for each document by
            // dcPresentationImageProvider. The casts inside those delegates rely on each delegate
            // running only for its own registered type. Several notice types share the protocol
            // icon, and impossible-delivery notices use the error icon.
            var map = new DocumentImageMap();
            map.Add<SfrReportDocument>(ReportsSenderImagesAccessor.SimpleDocument.Small);
            map.Add<PrintedFormDocument>(document => dcPresentationImageProvider.GetPrintedFormImage((PrintedFormDocument)document));
            map.Add<ProviderProtocol>(document => dcPresentationImageProvider.GetProviderProtocolImage((IProviderProtocol)document));
            map.Add<SfrReportAttachmentDocument>(ReportsSenderImagesAccessor.SimpleDocument.Small);
            map.Add<SfrReportAcknowledgementDocument>(ReportsSenderImagesAccessor.StatusSendWithConfirmation.Small);
            map.Add<SfrReportProtocolCheckDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
            map.Add<SfrReportProtocolRefinementNoticeDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
            map.Add<SfrReportProtocolRefinementNoticeReceiptDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocolApendix.Small);
            map.Add<SfrReportDeclineNoticeDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
            map.Add<SfrReportImpossibleDeliveryNoticeDocument>(ReportsSenderImagesAccessor.Error.Small);
            return map;
        }
    }
}
