/*
 * Turns the given paths into a set of files; the set is declared non-null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.Core;

namespace TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors
{
    public interface IPathsProcessor
    {
        [NotNull]
        ISet<IFile> GetFilesFrom([NotNull] string[] paths);
    }
}
