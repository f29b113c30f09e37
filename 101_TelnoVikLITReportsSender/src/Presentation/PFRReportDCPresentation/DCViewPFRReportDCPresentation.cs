/*
 * Presents one PFR report document circulation as a tree of its documents, with icons and hover
 * hints. The image map from GetMap is given to the base class. CreateNodes uses that map through
 * CreateBuilder to add documents in PfrDCDocumentsOrder order, then gathers the attachment
 * documents under a single node. GetHint supplies text for bunch and attachment nodes and leaves
 * every other node to the base class.
 */
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;

namespace TelnoVik.LIT.ReportsSender.Presentation.PFRReportDCPresentation
{
	internal class DCViewPFRReportDCPresentation : DCViewPresentation
	{
		public DCViewPFRReportDCPresentation()
			: base(GetMap())
		{
		}

		public override TreeNode[] CreateNodes(IImageCollectionExtended imageCollection, IDC dc)
		{
			DocumentsTreeBuilder builder = CreateBuilder(ImageMap, imageCollection);

			var documentsOrder = new PfrDCDocumentsOrder();
			builder.AddNodes(null, dc, documentsOrder.GetDocuments());

			// Grouping must run after AddNodes so the attachment nodes already exist. They are
			// collected under a node captioned "Приложения" that shows the report icon.
			builder.GroupDocumentsToNode(typeof(PFRAttachmentDocument), "Приложения", ReportsSenderImagesAccessor.DocumentTypeReport.Small);
			
			return builder.GetNodes();
		}

		/// <summary>
		/// A bunch node's hint is its description and file name joined by a space, and an
		/// attachment node's hint repeats its own node text.
		/// </summary>
		public override string GetHint(TreeNode node)
		{
			var tag = node.Tag;
			if (tag is IPFRBunchDocument)
			{
				var bunch = (IPFRBunchDocument)tag;
				return bunch.Description + " " + bunch.FileName;
			}

			if (tag is IPFRAttachmentDocument)
			{
				return node.Text;
			}

			return base.GetHint(node);
		}

		/// <summary>
		/// Most document types get a fixed small icon. Printed forms and check documents instead
		/// choose an icon per document through a delegate, so a check's icon reflects its own error
		/// and warning counts.
		/// </summary>
		private static IDocumentImageMap GetMap()
		{
			var map = new DocumentImageMap();
			map.Add<PFRBunchDocument>(ReportsSenderImagesAccessor.SimpleDocument.Small);
			map.Add<PrintedFormDocument>(document => dcPresentationImageProvider.GetPrintedFormImage((PrintedFormDocument)document));
			map.Add<CheckDocument>(document => GetCheckImage((CheckDocument)document));
			map.Add<PFRAttachmentDocument>(ReportsSenderImagesAccessor.SimpleDocument.Small);
			map.Add<PFRChecksSummaryDocumentStub>(ReportsSenderImagesAccessor.SimpleDocument.Small);
			map.Add<PFRReportAcknowledgementDocument>(ReportsSenderImagesAccessor.StatusSendWithConfirmation.Small);
			map.Add<PFRReportAcknowledgementDocumentV2>(ReportsSenderImagesAccessor.StatusSendWithConfirmation.Small);
			map.Add<PFRReportProtocolDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
			map.Add<PFRReportProtocolAppendixDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocolApendix.Small);
			map.Add<PFRReportProtocolCheckDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
			map.Add<PFRReportProtocolRefinementNoticeDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
			map.Add<PFRReportProtocolRefinementNoticeReceiptDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocolApendix.Small);
			map.Add<PFRReportDeclineNoticeDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
			map.Add<PFRSendErrorDocument>(ReportsSenderImagesAccessor.Error.Small);
			return map;
		}

		private static Image GetCheckImage(CheckDocument check)
		{
			// A null count in either field means the check result is unknown.
			if(check.Errors == null || check.Warnings == null)
				return ReportsSenderImagesAccessor.LocalCheckProtocolUnknow.Small;

			// Errors take precedence over warnings. For example, Errors 2 with Warnings 0 shows
			// the errors icon, both counts positive shows the combined icon, and both zero shows
			// the OK icon.
			if(check.Errors > 0 && check.Warnings > 0)
				return ReportsSenderImagesAccessor.LocalCheckProtocolErrorsAndWarnings.Small;
			if(check.Errors > 0)
				return ReportsSenderImagesAccessor.LocalCheckProtocolErrors.Small;
			if(check.Warnings > 0)
				return ReportsSenderImagesAccessor.LocalCheckProtocolWarnings.Small;
			return ReportsSenderImagesAccessor.LocalCheckProtocolOk.Small;
		}
	}
}
