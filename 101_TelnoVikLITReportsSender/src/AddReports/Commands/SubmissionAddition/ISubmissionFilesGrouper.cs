using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    /// <summary>
    /// Every input file should land in some group, including unknown ones.
    /// </summary>
    public interface ISubmissionFilesGrouper
    {

        /// <summary>
        /// Партиционирует данные файлы в группы по типам для добавления в ДП
        /// </summary>
        /// <param name="fileProperties">Поданные на обработку файлы пользователем</param>
        /// <returns>
        /// Перечисление групп, каждая содержит отдельный набор данных для добавления в ДП: 
        /// набор используемых файлов + документ + список файлов-приложений, 
        /// значения возможных прблемных случаев, требущих обработки выше + докуметы-предупреждения для выдачи пользователю
        /// </returns>
        [NotNull] IEnumerable<SubmissionFilesGroup> GroupFiles([NotNull] IEnumerable<IFileProperties> fileProperties);
    }
}
