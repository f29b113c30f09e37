using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>How much a problem found in the files of a report weighs: an error keeps the report from being added.</summary>
    public enum ProblemType
    {
        Error,
        Warning
    }

    /// <summary>A problem found in the files of a report, with the bunch it is in (null for one of the whole set).</summary>
    public class Problem
    {
        public Problem(ProblemType type, string message, IPfrBunchDescriptor pfrBunch = null)
        {
            Type = type;
            Message = message ?? throw new ArgumentNullException(nameof(message));
            PfrBunch = pfrBunch;
        }

        public ProblemType Type { get; }
        public string Message { get; }
        public IPfrBunchDescriptor PfrBunch { get; }

        public override string ToString() => Type + ": " + Message;
    }
}
