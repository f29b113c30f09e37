/*
 * Pairs a non-nullable Offset with a list of requisite names.
 */
using System.Collections.Generic;

namespace Portal.Requisites
{
    public class SnapshotRequest
    {
        public long Offset { get; set; }
        public IList<string> Requisites { get; set; }
    }
}
