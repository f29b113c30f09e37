/*
 * Builds the document tree for one FNS ION circulation and picks an icon for each document in it.
 * The image map is built once by the static GetMap and passed to the base constructor. CreateNodes
 * reads that map back through ImageMap to make a tree builder. It then adds the circulation's
 * documents in the order FnsIonDCDocumentsOrder gives and asks the builder for its node for
 * unknown unreceived documents. GetImage resolves response icons per document from the response's
 * type string.
 */
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;

namespace TelnoVik.LIT.ReportsSender.Presentation.IONReportDCPresentation
{
    internal class DCViewFnsIonDCPresentation : DCViewPresentation
    {
        public DCViewFnsIonDCPresentation() : base(GetMap())
        {
        }

        public override TreeNode[] CreateNodes(IImageCollectionExtended imageCollection, IDC dc)
        {
            // A fresh builder is made on each call, so nodes from one circulation never carry over
            // into the tree of the next.
            DocumentsTreeBuilder builder = CreateBuilder(ImageMap, imageCollection);
            
            builder.AddNodes(null, dc, new FnsIonDCDocumentsOrder().GetDocuments(), true);
            
            builder.AddNodeForUnknownUnreceivedDocuments(dc);
            return builder.GetNodes();
        }

        public override string GetHint(TreeNode node)
        {
            // No node in this tree carries a hint; the result is empty whatever node is passed.
            return string.Empty;
        }

        /// <summary>
        /// Most document types get a fixed image. The two protocol types ask the provider for an
        /// image taken from the protocol itself. Acknowledgements, delivery notices and positive
        /// acceptance results share the sent-with-receipt icon, while error messages and negative
        /// acceptance results share the error icon.
        /// </summary>
        private static IDocumentImageMap GetMap()
        {
            DocumentImageMap accessor = new DocumentImageMap();
            accessor.Add<FnsIonRequestDocument>(ReportsSenderImagesAccessor.ServiceAllIon.Small);
            accessor.Add<ProviderProtocol>(document => dcPresentationImageProvider.GetProviderProtocolImage((IProviderProtocol)document));
            accessor.Add<WarrantDocument>(ReportsSenderImagesAccessor.Warrant.Small);
            accessor.Add<WarrantProviderProtocolDocument>(document => dcPresentationImageProvider.GetProviderProtocolImage((IProviderProtocol)document));

            accessor.Add<FnsIonRequestAcknowledgementDocument>(ReportsSenderImagesAccessor.StatusSendWithReceipt.Small);
            accessor.Add<FnsIonProtocolDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
            accessor.Add<DateConfirmationDocument>(ReportsSenderImagesAccessor.DocumentTypeConfirmation.Small);
            accessor.Add<ErrorMessageDocument>(ReportsSenderImagesAccessor.Error.Small);
            accessor.Add<DeliveryNotificationDocument>(ReportsSenderImagesAccessor.StatusSendWithReceipt.Small);
            accessor.Add<AcceptanceResultPositiveDocument>(ReportsSenderImagesAccessor.StatusSendWithReceipt.Small);
            accessor.Add<AcceptanceResultNegativeDocument>(ReportsSenderImagesAccessor.Error.Small);
            // The delegate is registered under FnsIonResponseDocument, so the cast matches its
            // key.
            accessor.Add<FnsIonResponseDocument>(doc => GetImage((FnsIonResponseDocument)doc));

            return accessor;
        }

        /// <summary>
        /// A null document yields no image. The DocumentType string picks the icon by exact,
        /// case-sensitive match, and "rejection" shows the error icon. Any type not listed falls
        /// back to the plain document icon.
        /// </summary>
        private static Image GetImage(IFnsIonResponseDocument document)
        {
            if (document == null)
                return null;
            switch (document.DocumentType)
            {
                case "rejection":
                    return ReportsSenderImagesAccessor.Error.Small;
                case "stateReport":
                    return ReportsSenderImagesAccessor.DocumentTypeStateReport.Small;
                case "operationsList":
                    return ReportsSenderImagesAccessor.DocumentTypeOperationsList.Small;
                case "receivedReportsList":
                    return ReportsSenderImagesAccessor.DocumentTypeReceivedReportsList.Small;
                case "reviseReport":
                    return ReportsSenderImagesAccessor.DocumentTypeReviseReport.Small;
                case "obligationsDischargeReport":
                    return ReportsSenderImagesAccessor.DocumentTypeObligationsDischargeReport.Small;
                default:
                    return ReportsSenderImagesAccessor.SimpleDocument.Small;
            }
        }
    }
}
