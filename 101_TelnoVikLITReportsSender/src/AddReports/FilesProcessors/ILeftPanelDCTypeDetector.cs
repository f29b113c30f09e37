using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;

namespace TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors
{
    /// <summary>
    /// Uses the left panel's type as a fallback when the files alone decide nothing.
    /// </summary>
    public interface ILeftPanelDCTypeDetector
    {
        /// <summary>
        /// Пытается определить тип DC по типу файлов, или подобрать документ типа по умолчанию, если левая панель в данный момент выбрана
        /// </summary>
        /// <param name="enumeration">Перечисление файлов</param>
        /// <returns>Тип файла или нуль, если подбор не удался</returns>
        [CanBeNull]
        DCType? TryDetect([NotNull] IEnumerable<IFileProperties> enumeration);
    }
}
