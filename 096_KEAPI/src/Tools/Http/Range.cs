/*
 * Mutable pair of byte offsets; HttpDownloadService passes inclusive start and end positions.
 */
using System;

namespace KE.API.Tools.Http
{
    public class Range
    {
        public Range(long from, long to)
        {
            From = from;
            To = to;
        }

        public long From { get; set; }
        public long To { get; set; }
    }
}
