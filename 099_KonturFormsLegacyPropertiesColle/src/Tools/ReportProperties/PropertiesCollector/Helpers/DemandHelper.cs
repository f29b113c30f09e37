/*
 * Splits the recipient id out of a file identifier that must match the whole anchored pattern of
 * underscore-separated fields.
 */
using System.Text.RegularExpressions;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
	public static class DemandHelper
	{
		public static void ParseIdFile(string idFile, out string taxpayerRecipientInn, out string taxpayerRecipientKpp)
		{
			taxpayerRecipientInn = null;
			taxpayerRecipientKpp = null;
			if (idFile == null)
				return;
			var match = Regex.Match(idFile, @"^([^_]+)_([^_]+)_(?<taxpayerRecipientId>\d{19}|\d{12})_(.{1,36})_(\d{8})_(.{1,36})$");
			if (match.Success)
			{
				string taxpayerRecipientId = match.Groups["taxpayerRecipientId"].Value;
				// A 19-digit id splits into a 10-digit INN and a 9-digit KPP; a 12-digit id is the
				// INN alone with KPP null, and both stay null when idFile is null or doesn't
				// match.
				if (taxpayerRecipientId.Length == 19)
				{
					taxpayerRecipientInn = taxpayerRecipientId.Substring(0, 10);
					taxpayerRecipientKpp = taxpayerRecipientId.Substring(10);
				}
				else
				{
					taxpayerRecipientInn = taxpayerRecipientId;
				}
			}
		}
	}
}
