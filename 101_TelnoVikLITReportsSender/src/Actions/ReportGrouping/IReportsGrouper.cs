/*
 * Splits incoming file descriptions into report file groups and returns them as a list.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;

namespace TelnoVik.LIT.ReportsSender.Actions.ReportGrouping
{
	public interface IReportsGrouper
	{
		List<ReportFilesGroup> GroupFiles(IEnumerable<IFileProperties> enumeration);
	}
}
