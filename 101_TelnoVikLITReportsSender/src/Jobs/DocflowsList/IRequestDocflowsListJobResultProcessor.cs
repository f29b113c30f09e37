using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.ReportsSender.Jobs.DocflowsList
{
    /// <summary>
    /// Merges docflows found by a finished job into a list the caller owns.
    /// </summary>
    public interface IRequestDocflowsListJobResultProcessor
    {
        /// <summary>
        /// Добавить в коллекцию новые найденные потоки, если такие были.
        /// </summary>
        /// <remarks>
        /// Добавленные потоки берутся из результата выполнения job.
        /// </remarks>
        /// <returns>
        /// Вернёт <see langword="true"/>, если хотя бы одна запись добавилась.
        /// </returns>
        bool Process([NotNull] IJob job, [NotNull] ICollection<KELiteDocflow> docflowsList);
    }
}
