/*
 * Base for a circulation kind's banner texts. Subclasses supply the name used in the
 * nothing-selected prompt. They also map a selected circulation to a banner style, a text and an
 * optional help link.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
	public abstract class BannerViewPresentation
	{
		[NotNull]
		protected abstract string DCName { get; }

		[NotNull]
		public string GetNoDcsSelectedText()
		{
			return "Ничего не выделено.\nВыделите " + DCName + " для просмотра дополнительной информации.";
		}

		public abstract void GetDescriptionForDC([NotNull] IDC dc, [NotNull] out BannerView.Style style, out string text, [CanBeNull] out string helplink);
	}
}
