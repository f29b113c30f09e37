/*
 * Expands a list of paths in input order. Each existing directory is replaced by all files beneath
 * it, searched recursively, and every other entry, whether a file or a nonexistent path, is kept
 * as given.
 */
using System.Collections.Generic;
using System.IO;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public static class FilesLister
    {
        public static List<string> GetFullFilesList(string[] originalFilenames)
        {
            var filesList = new List<string>(originalFilenames.Length);
            foreach (var originalFilename in originalFilenames)
            {
                if (Directory.Exists(originalFilename))
                    filesList.AddRange(Directory.GetFiles(originalFilename, "*.*", SearchOption.AllDirectories));
                else
                    filesList.Add(originalFilename);
            }
            return filesList;
        }
    }
}
