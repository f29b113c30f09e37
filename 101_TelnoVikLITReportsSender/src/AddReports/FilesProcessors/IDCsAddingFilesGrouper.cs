using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;

namespace TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors
{
    /// <summary>
    /// Groups files by possible DC type ahead of building commands.
    /// </summary>
    public interface IDCsAddingFilesGrouper
    {

        /// <summary>
        /// Группирует данные для добавления файлы по типу возможных для них DC
        /// </summary>
        [NotNull]
        IDictionary<PossibleDCType, List<IFileProperties>> GroupByPossibleDCType([NotNull] IEnumerable<IFileProperties> enumeration);
    }
}
