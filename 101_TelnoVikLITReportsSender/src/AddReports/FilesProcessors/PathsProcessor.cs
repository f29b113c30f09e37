/*
 * Expands a list of file and directory paths into one set of files.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.Core.Extensions;

namespace TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors
{
    public class PathsProcessor : IPathsProcessor
    {
        public ISet<IFile> GetFilesFrom([NotNull] string[] paths)
        {
            if (paths == null)
                throw new ArgumentNullException(nameof(paths));

            // A set, so a file named twice, or reached both directly and through a directory, is
            // kept once as far as IFile equality decides.
            var set = new HashSet<IFile>();

            // An existing file is added directly, and an existing directory adds the files its
            // GetFiles call returns for "*". A path that is neither is skipped without error.
            foreach (var path in paths)
            {
                if (Alphaleonis.Win32.Filesystem.File.Exists(path))
                {
                    set.Add(new File(path));
                    continue;
                }

                if (Alphaleonis.Win32.Filesystem.Directory.Exists(path))
                {
                    set.UnionWith(GetFilesFrom(new Directory(path)));
                }
            }
            return set;
        }

        private IEnumerable<IFile> GetFilesFrom(Directory directory)
        {
            return directory.GetFiles("*", true);
        }
    }
}
