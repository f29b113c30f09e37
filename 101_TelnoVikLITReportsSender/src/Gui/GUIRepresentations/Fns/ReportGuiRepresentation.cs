/*
 * Wraps a report for display in the GUI, supplying a save file name and a document view built from
 * the report's content preview. The preview provider comes from the shared container unless a
 * caller passes one to the second constructor. The save name is worked out on first request and
 * kept in a field, so later reads of FilenameInfo reuse it.
 */
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.Service.ReportContentPreview;
using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations.Fns
{
	[RepresentationFor(typeof(Report))]
	[UsedImplicitly]
	public class ReportGuiRepresentation : DocumentGuiRepresentation
	{
		[UsedImplicitly]
		public ReportGuiRepresentation(IReport report,
			[NotNull] IDocumentViewInfoFactory documentViewInfoFactory,
			[NotNull] IPrintPossibilityDetector printPossibilityDetector)
			: this(report, KEContainer.Instance.Get<IReportContentPreviewProvider>(), documentViewInfoFactory, printPossibilityDetector)
		{
		}

		public ReportGuiRepresentation(IReport report,
			IReportContentPreviewProvider previewProvider,
			[NotNull] IDocumentViewInfoFactory documentViewInfoFactory,
			[NotNull] IPrintPossibilityDetector printPossibilityDetector)
			: base(report, documentViewInfoFactory, printPossibilityDetector)
		{
			this.report = report;
			this.previewProvider = previewProvider;
		}

		public override FilenameInfo FilenameInfo
		{
			get { return new FilenameInfo(GetSaveFilename()); }
		}

		protected override IDocumentViewInfo GetDocumentViewInfoInternal()
		{
			// GetOrDefault may give no preview; the null-conditional then hands null to Create, so
			// the view is still built.
			var preview = previewProvider.GetOrDefault(report);
			var viewInfoFactory = new DocumentViewInfoFactory();
			return viewInfoFactory.Create(report, preview?.Preview);
		}

		/// <summary>
		/// Получает имя файла для сохранения отчёта
		/// </summary>
		private string GetSaveFilename()
		{
			// The report's own FileName wins; otherwise the name is parsed from a Standard-content
			// Confirmation in the report's document circulation. If neither yields a name, the
			// field stays null and the lookup runs again next time.
			if (probablySavingFileMask == null)
			{
				if (!string.IsNullOrEmpty(report.FileName))
				{
					probablySavingFileMask = report.FileName;
				}
				else
				{
					Confirmation confirmation = report.DC.FindDocument<Confirmation>();
					if (confirmation != null)
					{
						if (confirmation.ContentType == KELite.Core.Data.DocumentCirculations.ContentType.Standard)
						{
							var parser = new KELite.Core.Data.DocumentCirculations.MNSReport.ConfirmationContentParser(confirmation.GetContent());
							probablySavingFileMask = parser.ReportName;
						}
					}
				}
			}

			// The fallback name is returned but not cached.
			return probablySavingFileMask ?? "Безымянный";
		}

		private readonly IReport report;
		private readonly IReportContentPreviewProvider previewProvider;
		private string probablySavingFileMask;
	}
}
