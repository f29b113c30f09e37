/*
 * Builds the view shown in place of deleted content: a title, an explanation whose phrase in
 * double braces marks a link, and a URL link for that phrase.
 */
using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations.Pfr
{
	static class PfrDeletedViewInfoFactory
	{
		public static AlternativeViewInfo Create()
		{
			var info = new AlternativeViewInfo("Содержимое удалено", "Сервис отчётности удаляет с сервера отчеты и письма после того, как они были доставлены \nв УПФР – согласно п. 4.1.11 {{распоряжения Правления ПФР № 190р от 11.10.2007.}}");

			// The link text repeats, character for character, the phrase inside the double braces
			// above.
			ViewLinkData viewLinkData = viewLinkDataGenerator.CreateUrlLinkData("распоряжения Правления ПФР № 190р от 11.10.2007.",
				"https://legal-docs.example/document?moduleId=1&documentId=186999&open=1");

			info.AddLink(viewLinkData);

			return info;
		}

		/// <summary>
		/// One generator is shared by every Create call.
		/// </summary>
		private static readonly ViewLinkDataGenerator viewLinkDataGenerator = new ViewLinkDataGenerator();
	}
}
