/*
 * Scans every form once and builds four lookup tables between gfv, file name and form code, which
 * are handed to a TrashContainer in a single call.
 */
using System.Collections.Generic;

namespace Kontur.FormsClassification.Trash
{
    internal static class AllformsFileNameReader
    {
        public static TrashContainer ReadFromFormProperties(IClassification classification)
        {
            var codesByFileNameCache = new Dictionary<string, int>();
            var fileNamesByCodeCache = new Dictionary<string, int>();
            var fileNamesByGfvCache = new Dictionary<int, string>();
            var codesByGfvCache = new Dictionary<int, string>();
            
            foreach (var keyValue in classification.Forms)
            {
                var gfv = keyValue.Key;
                var item = keyValue.Value;
                
                // allformsfilename takes precedence, and filename is used only when the first
                // value is null.
                var allFormsFileName = item.Properties["allformsfilename"] ?? item.Properties["filename"];
                var formCode = item.Properties["formcode"];

                if (allFormsFileName != null)
                {
                    // The dictionary indexer overwrites, so when several forms share a file name
                    // or a code the last one enumerated wins; null values are never stored.
                    fileNamesByCodeCache[allFormsFileName] = gfv;
                    fileNamesByGfvCache[gfv] = allFormsFileName;
                }

                if (formCode != null)
                {
                    codesByFileNameCache[formCode] = gfv;
                    codesByGfvCache[gfv] = formCode;
                }


            }

            return new TrashContainer(fileNamesByCodeCache, codesByFileNameCache, fileNamesByGfvCache, codesByGfvCache);
        }
    }
}
