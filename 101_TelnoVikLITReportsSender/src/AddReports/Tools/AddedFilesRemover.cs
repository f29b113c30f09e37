/*
 * Deletes files after they have been added, but only when the DeleteFilesAfterAddingInKELite
 * setting allows it. It returns the files that were actually deleted. The string overload wraps
 * each path in a File and defers to the IFile overload, so both overloads follow the same setting
 * and per-file error handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Settings;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools
{
    public class AddedFilesRemover : IAddedFilesRemover
    {
        public AddedFilesRemover([NotNull] IKELiteCoreSettingsProvider coreSettingsProvider)
        {
            if (coreSettingsProvider == null)
                throw new ArgumentNullException("coreSettingsProvider");
            this.coreSettingsProvider = coreSettingsProvider;
        }

        public IFile[] Remove(IEnumerable<string> fileNames)
        {
            if (fileNames == null)
                throw new ArgumentNullException("fileNames");
            // Select is lazy, so File objects are created only when the IFile overload enumerates
            // them. When deletion is disabled they are never created.
            return Remove(fileNames.Select(x => new File(x)));
        }

        public IFile[] Remove(IEnumerable<IFile> files)
        {
            if (files == null)
                throw new ArgumentNullException("files");
            // The setting is read on each call, so a change takes effect at the next removal. When
            // it is off, the result is empty and no file is touched.
            if (coreSettingsProvider.Settings.DeleteFilesAfterAddingInKELite == false)
                return new IFile[0];
            // A failed deletion does not stop the rest. The returned array contains only the files
            // whose Delete call did not throw.
            return files.Where(TryRemove).ToArray();
        }

        private bool TryRemove(IFile file)
        {
            try
            {
                file.Delete();
                return true;
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed, so a file that cannot be deleted shows
                // up only as its absence from the result.
                log.Error("Error while trying to remove file '" + file.FullPath + "'", ex);
                return false;
            }
        }

        private static readonly ILog log = LogManager.GetLogger("");

        private readonly IKELiteCoreSettingsProvider coreSettingsProvider;
    }
}
