/*
 * Turns document-kind codes into description fragments ending in "; " and into corrective flags.
 * Build(string) gives an empty string for null, the undefined text for a non-integer, the primary
 * text for 0 and the corrective text with the original number otherwise. Build(призВидДок,
 * номерКорр) maps a kind of "1", ignoring leading zeros, to correction 0. For example, ("01","3")
 * gives the primary text and ("2","3") gives correction 3, while a null kind returns номерКорр
 * unformatted.
 */
namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public static class VidDocHelper
	{
		public static string Build(string видДок)
		{
			if (видДок == null)
				return string.Empty;
			if (!int.TryParse(видДок, out var vidDoc))
				return "признак вида документа: не определён; ";
			return vidDoc == 0 
				? "признак вида документа: первичный; " 
				: $"признак вида документа: корректирующий, номер корректировки {видДок}; ";
		}

		public static string Build(bool isCorrective)
		{
			return !isCorrective
				? "признак вида документа: первичный; "
				: "признак вида документа: корректирующий; ";
		}

		public static string Build(string призВидДок, string номерКорр)
		{
			var ндоКорректировкою = призВидДок?.TrimStart('0') == "1" ? "0" : номерКорр;
			return призВидДок == null ? ндоКорректировкою : Build(ндоКорректировкою);
		}

		/// <summary>
		/// An unparsable value counts as 0, so it is not corrective.
		/// </summary>
		public static bool IsCorrective(string vidDocStr)
		{
			int.TryParse(vidDocStr, out int vidDoc);
			return vidDoc != 0;
		}

		/// <summary>
		/// Here only a parsed value other than 1 is corrective; unparsable text is not.
		/// </summary>
		public static bool IsCorrective3Format(string vidDocStr)
		{
			return int.TryParse(vidDocStr, out int vidDoc) && vidDoc != 1;
		}
	}
}
