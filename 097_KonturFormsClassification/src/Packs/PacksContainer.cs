/*
 * Holds the pack maps built by PacksReader: Formats and FnsFormats map a format gf to its pack
 * ids, FnsFormats keeping only ids of 100 or more, and Packages maps a pack id to its formats.
 */
using System.Collections.Generic;

namespace Kontur.FormsClassification.Packs
{
    internal class PacksContainer
    {
        public PacksContainer(Dictionary<int, List<int>> formats, Dictionary<int, List<int>> packages,
            Dictionary<int, List<int>> fnsFormats)
        {
            Formats = formats;
            Packages = packages;
            FnsFormats = fnsFormats;
        }

        public Dictionary<int, List<int>> Formats { get; }
        public Dictionary<int, List<int>> FnsFormats { get; }
        public Dictionary<int, List<int>> Packages { get; }
    }
}
