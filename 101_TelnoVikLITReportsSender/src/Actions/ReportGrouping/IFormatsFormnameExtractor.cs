/*
 * Looks up a form name in a parsed document; both the input and the result may be null.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.Actions.ReportGrouping
{
	public interface IFormatsFormnameExtractor
	{
		[CanBeNull]
		string FindFormname([CanBeNull] KELiteDocument formatsDocument);
	}
}
