using System;
using System.Collections.Generic;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.Sorting
{
    /// <summary>The order of the bunches of a report: the main bunch before those it carries, then by bunch number and file name.</summary>
    public class PfrBunchesSorter : IComparer<IPFRBunchDocument>
    {
        public int Compare(IPFRBunchDocument x, IPFRBunchDocument y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            var byType = x.PfrBunchType.CompareTo(y.PfrBunchType);
            if (byType != 0) return byType;
            var byNumber = x.BunchNumber.CompareTo(y.BunchNumber);
            return byNumber != 0 ? byNumber : string.Compare(x.FileName, y.FileName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
