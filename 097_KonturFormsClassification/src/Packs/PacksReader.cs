/*
 * Builds a PacksContainer from the comma-separated "packs" property, version 1, of each
 * classification format. Each id is recorded in both directions, format to pack and pack to
 * format, and ids of 100 or more also go into FnsFormats. Example: "5,101" on format 12 gives
 * formats[12] = [5, 101], fnsFormats[12] = [101], packages[5] = [12] and packages[101] = [12].
 */
using System;
using System.Collections.Generic;

namespace Kontur.FormsClassification.Packs
{
    internal static class PacksReader
    {
        private const int packsVersion = 1;

        public static PacksContainer ReadFromClassification(IClassification classification)
        {
            var formats = new Dictionary<int, List<int>>();
            var fnsFormats = new Dictionary<int, List<int>>();
            var packages = new Dictionary<int, List<int>>();

            foreach (var format in classification.Formats)
            {
                var packs = format.Value.Properties["packs", packsVersion];
                if (string.IsNullOrEmpty(packs)) continue;
                var packages1 = packs.Split(',');
                if (packages1.IsEmpty()) continue;

                foreach (var package in packages1)
                {
                    int servId;
                    // Any entry that is not an integer aborts the whole read with a
                    // FormatException quoting the attribute; a repeated id is added again, not
                    // merged.
                    if (!int.TryParse(package, out servId))
                    {
                        throw new FormatException("Неверный формат атрибута packs " + packs);
                    }

                    var gf = format.Key;

                    if (!formats.ContainsKey(gf))
                    {
                        formats[gf] = new List<int>();
                    }

                    if (!packages.ContainsKey(servId))
                    {
                        packages[servId] = new List<int>();
                    }

                    if (servId >= 100)
                    {
                        if (!fnsFormats.ContainsKey(gf))
                        {
                            fnsFormats[gf] = new List<int>();
                        }
                        fnsFormats[gf].Add(servId);
                    }

                    formats[gf].Add(servId);
                    packages[servId].Add(gf);
                }
            }

            return new PacksContainer(formats, packages, fnsFormats);
        }
    }
}
