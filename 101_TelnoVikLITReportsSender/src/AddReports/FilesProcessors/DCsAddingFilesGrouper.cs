/*
 * Splits analyzed files into lists keyed by their PossibleDCType, keeping the input order within
 * each list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;

namespace TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors
{
    public class DCsAddingFilesGrouper : IDCsAddingFilesGrouper
    {
        public IDictionary<PossibleDCType, List<IFileProperties>> GroupByPossibleDCType([NotNull] IEnumerable<IFileProperties> enumeration)
        {
            // Every enum value is seeded up front, so each type has a key. A type that no file has
            // gets an empty list, and callers can index without checking.
            var result = Enum.GetValues(typeof(PossibleDCType))
                             .Cast<PossibleDCType>()
                             .ToDictionary(x => x, x => new List<IFileProperties>());

            foreach (var fileProperties in enumeration)
            {
                result[fileProperties.PossibleDCType].Add(fileProperties);
            }

            return result;
        }
    }
}
