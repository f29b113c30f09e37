using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.Core;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools
{
    /// <summary>
    /// Реализация по удалению файлов из главной формы. 
    /// Бралась ранее логика из главной формы и просто выносилась
    /// </summary>
    public interface IAddedFilesRemover
    {
        /// <summary>
        /// Удаляет файлы указанные в качестве параметров
        /// </summary>
        /// <param name="fileNames">Путь к файлам, которые должны быть удалены</param>
        /// <returns>Удаленные файлы</returns>
        [NotNull]
        IFile[] Remove([NotNull] IEnumerable<string> fileNames);
        /// <summary>
        /// Удаляет файлы указанные в качестве параметров
        /// </summary>
        /// <param name="files">Список файлов для удаления</param>
        /// <returns>Удаленные файлы</returns>
        [NotNull]
        IFile[] Remove([NotNull] IEnumerable<IFile> files);
    }
}
