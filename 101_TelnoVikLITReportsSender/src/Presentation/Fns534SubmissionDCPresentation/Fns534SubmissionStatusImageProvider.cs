/*
 * Maps each common circulation UI status to the image shown for it, by handing a fixed table to
 * ImageProvider.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.Fns534SubmissionDCPresentation
{
	internal class Fns534SubmissionStatusImageProvider : ImageProvider
	{
		/// <summary>
		/// The static field below is initialized before any instance constructor runs, so the base
		/// receives the filled table even though the field is declared after this constructor. All
		/// instances share that one dictionary. Because the initializer calls Dictionary.Add,
		/// listing a status twice would make the type initializer throw.
		/// </summary>
		public Fns534SubmissionStatusImageProvider()
			: base(imagesMap)
		{
		}

		// ReSharper disable once NotNullMemberIsNotInitialized
		[NotNull]
		private static readonly Dictionary<DCUIStatus, IImageAccessor> imagesMap = new Dictionary<DCUIStatus, IImageAccessor>
			{
				{CommonDCUIStatuses.New, ReportsSender.Images.ReportsSenderImagesAccessor.StatusUnprocessed},
				{CommonDCUIStatuses.CheckedErrors, ReportsSender.Images.ReportsSenderImagesAccessor.StatusCheckedErrors},
				{CommonDCUIStatuses.CheckedWarnings, ReportsSender.Images.ReportsSenderImagesAccessor.StatusCheckedWarnings},
				{CommonDCUIStatuses.CheckedOK, ReportsSender.Images.ReportsSenderImagesAccessor.StatusCheckedOK},
				{CommonDCUIStatuses.Sent, ReportsSender.Images.ReportsSenderImagesAccessor.StatusSending},
				{CommonDCUIStatuses.Delivered, ReportsSender.Images.ReportsSenderImagesAccessor.StatusSendWithReceipt},
				{CommonDCUIStatuses.Processed, ReportsSender.Images.ReportsSenderImagesAccessor.ProtocolFilterPositive},
				{CommonDCUIStatuses.NotProcessed, ReportsSender.Images.ReportsSenderImagesAccessor.ProtocolFilterNegative}
			};
	}
}
