// TelnoVik.LIT.KELite.Core.Tool: packing files into one zip archive (the logs sent to support, say).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using TelnoVik.LIT.Core;
using File = TelnoVik.LIT.Core.File;

namespace TelnoVik.LIT.KELite.Core.Tool
{
    public class FilesZipCompressor
    {
        private readonly List<File> files = new List<File>();

        public void AddFiles(IEnumerable<File> filesToAdd)
        {
            if (filesToAdd == null) throw new ArgumentNullException(nameof(filesToAdd));
            files.AddRange(filesToAdd);
        }

        /// <summary>
        /// Writes the archive to the stream, each file under its name (a name that repeats gets " (2)" and so on). A file
        /// that another program still writes to is read as far as it is.
        /// </summary>
        public void Compress(Stream target)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var archive = new ZipArchive(target, ZipArchiveMode.Create, true))
            {
                foreach (var file in files)
                {
                    var entry = archive.CreateEntry(UniqueName(file, names), CompressionLevel.Optimal);
                    using (var source = new FileStream(file.FullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    using (var entryStream = entry.Open())
                        source.CopyTo(entryStream);
                }
            }
        }

        private static string UniqueName(File file, HashSet<string> names)
        {
            var name = file.Name;
            for (var i = 2; !names.Add(name); i++)
                name = $"{file.NameWithoutExtension} ({i}){Path.GetExtension(file.Name)}";
            return name;
        }
    }
}
