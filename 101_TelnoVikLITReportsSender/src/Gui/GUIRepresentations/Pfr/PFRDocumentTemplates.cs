/*
 * Formats file names as a text list with one "  - name" line per entry; an empty array gives an
 * empty string, a null array throws.
 */
using System;
using System.Text;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations.Pfr
{
	internal static class PFRDocumentTemplates
	{
		public static string MakeList([NotNull] params string[] filenames)
		{
			if (filenames == null)
				throw new ArgumentNullException("filenames");
			var result = new StringBuilder();
			foreach (var filename in filenames)
				result.Append("  - " + filename).AppendLine();
			return result.ToString();
		}
	}
}
