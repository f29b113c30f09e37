/*
 * Supplies the list view for PFR report document circulations: the column definitions, tooltips
 * for two columns and the status icons. The constructor passes the base class a
 * PfrStatusImageProvider, the CreateColumns callback and the default settings from
 * PfrReportsColumns. Column keys used here must therefore match those settings. Each column pairs
 * a display-text selector with an optional sort-key selector. The reporting period column sorts by
 * a TimeInterval rather than by its text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Pfr;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Presentation.PFRReportDCPresentation
{
	internal class DCListPfrReportDCPresentation : DCListDCPresentation<IPfrDCViewDescriptor>
	{
		public DCListPfrReportDCPresentation()
			: base(new PfrStatusImageProvider(), CreateColumns, PfrReportsColumns.GetDefault())
		{
		}

		/// <summary>
		/// For the inspection-code column the tooltip shows the full inspection title, and for the
		/// organization column the full organization title. Any other column, or a header whose Tag
		/// is null, falls back to the base tooltip. The Tag is matched by its string form against
		/// the PfrReportsColumns keys.
		/// </summary>
		[NotNull]
		protected override string GetToolTipText(IPfrDCViewDescriptor dc, ColumnHeader columnHeader)
		{
			var tag = columnHeader.Tag;
			if(tag != null)
			{
				switch(tag.ToString())
				{
				case PfrReportsColumns.UpfrCode:
					return dc.InspectionTitle;
				case PfrReportsColumns.OrganizationTitle:
					return dc.OrganizationTitle;
				}
			}
			return base.GetToolTipText(dc, columnHeader);
		}

		/// <summary>
		/// Each column gets a key, a header caption, a text selector, optionally a separate
		/// sort-key selector, and a search strategy. Form type and correction type search with
		/// StartsWithGreedy, and every other column uses Contains. Correction type sorts through
		/// CorrectionTypeComparableWrapper instead of its string. Status sorts by the DCUIStatus
		/// object while showing its UserText. The INN-KPP text joins the two values with a hyphen.
		/// </summary>
		private static IList<IDCListColumn> CreateColumns(DCListColumnFactory<IPfrDCViewDescriptor> columnsFactory)
		{
			return new IDCListColumn[]
			{
				columnsFactory.CreateColumn(
					PfrReportsColumns.FormName,
					"Имя формы", dc => dc.FormName, dc => dc.FormName,
					TextFindStrategy.Contains),
				columnsFactory.CreateColumn(
					PfrReportsColumns.Status,
					"Статус", dc => dc.DCUIStatus.UserText, dc => dc.DCUIStatus,
					TextFindStrategy.Contains),
				columnsFactory.CreateColumn(
					PfrReportsColumns.RegNumber,
					"Рег.номер ПФР", dc => dc.PfrRegistrationNumber.GetStringSafely(),
					TextFindStrategy.Contains),
				columnsFactory.CreateColumn(
					PfrReportsColumns.OrganizationTitle,
					"Название организации", dc => dc.OrganizationTitle,
					TextFindStrategy.Contains),
				columnsFactory.CreateColumn(
					PfrReportsColumns.SendTime,
					"Дата отправки", SendTimeToLocalText, GetSendDateTimeToLocal,
					TextFindStrategy.Contains),
				columnsFactory.CreateColumn(
					PfrReportsColumns.CalculatingPeriod,
					"Отчетный период", dc => dc.ReportingPeriod, GetTimeInterval,
					TextFindStrategy.Contains),
				columnsFactory.CreateColumn(
					PfrReportsColumns.FormType,
					"Тип формы", dc => dc.FormType.GetStringSafely(),
					TextFindStrategy.StartsWithGreedy),
				columnsFactory.CreateColumn(
					PfrReportsColumns.CorrectionType,
					"Номер корректировки", dc => dc.CorrectionType.GetStringSafely(), dc => new CorrectionTypeComparableWrapper(dc.CorrectionType),
					TextFindStrategy.StartsWithGreedy),
				columnsFactory.CreateColumn(
					PfrReportsColumns.UpfrCode,
					"Код КО", dc => dc.InspectionCode,
					TextFindStrategy.Contains),
				columnsFactory.CreateColumn(
					PfrReportsColumns.InnKpp,
					"ИНН-КПП", dc => TextHelper.Join("-", dc.OrganizationInn, dc.OrganizationKpp),
					TextFindStrategy.Contains),
				columnsFactory.CreateColumn(
					PfrReportsColumns.OperatorName,
					"ФИО оператора", dc => dc.OperatorName,
					TextFindStrategy.Contains)
			};
		}

		/// <summary>
		/// Sort key for the reporting period column. A report missing either period boundary gets
		/// TimeInterval.MaxInterval, so all such reports share one key instead of failing.
		/// </summary>
		private static TimeInterval GetTimeInterval(IPfrDCViewDescriptor dc)
		{
			KELiteDatePeriod period = GetPeriod(dc);
			if(period == null)
				return TimeInterval.MaxInterval;
			return new TimeInterval(period.Begin, period.End);
		}

		/// <summary>
		/// Returns null unless both ReportingPeriodBegin and ReportingPeriodEnd have values. For
		/// example, a begin date with no end date gives null.
		/// </summary>
		[CanBeNull]
		private static KELiteDatePeriod GetPeriod(IPfrDCViewDescriptor pfrReportDC)
		{
			DateTime? begin = pfrReportDC.ReportingPeriodBegin;
			DateTime? end = pfrReportDC.ReportingPeriodEnd;
			if(begin == null || end == null)
				return null;
			return new KELiteDatePeriod {Begin = begin.Value, End = end.Value};
		}
	}

	/// <summary>
	/// Maps each circulation UI status to its list icon. Sent shows the sending icon, Delivered the
	/// sent-with-receipt icon, and Processed and NotProcessed the positive and negative
	/// protocol-filter icons.
	/// </summary>
	internal class PfrStatusImageProvider : ImageProvider
	{
		public PfrStatusImageProvider()
			: base(imagesMap)
		{
		}

		/// <summary>
		/// The dictionary is static and shared by every provider instance. C# runs static field
		/// initializers before any instance constructor, so it is already filled when the
		/// constructor passes it to the base.
		/// </summary>
		[NotNull]
		static readonly Dictionary<DCUIStatus, IImageAccessor> imagesMap = new Dictionary<DCUIStatus, IImageAccessor>
		{
			{CommonDCUIStatuses.New, ReportsSenderImagesAccessor.StatusUnprocessed},
			{CommonDCUIStatuses.CheckedErrors, ReportsSenderImagesAccessor.StatusCheckedErrors},
			{CommonDCUIStatuses.CheckedWarnings, ReportsSenderImagesAccessor.StatusCheckedWarnings},
			{CommonDCUIStatuses.CheckedOK, ReportsSenderImagesAccessor.StatusCheckedOK},
			{CommonDCUIStatuses.Sent, ReportsSenderImagesAccessor.StatusSending},
			{CommonDCUIStatuses.Delivered, ReportsSenderImagesAccessor.StatusSendWithReceipt},
			{CommonDCUIStatuses.Processed, ReportsSenderImagesAccessor.ProtocolFilterPositive},
			{CommonDCUIStatuses.NotProcessed, ReportsSenderImagesAccessor.ProtocolFilterNegative},
		};
	}
}
