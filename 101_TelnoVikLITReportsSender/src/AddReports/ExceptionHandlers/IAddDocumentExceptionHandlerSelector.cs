using System;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers
{
    /// <summary>
    /// Throws InvalidOperationException instead of returning null when nothing matches.
    /// </summary>
    public interface IAddDocumentExceptionHandlerSelector
    {
        /// <exception cref="System.InvalidOperationException">Для команды не нашелся подходящий обработчик</exception>
        [NotNull]
        IAddDocumentExceptionHandler SelectFor(DCType dcType);
        /// <exception cref="System.InvalidOperationException">Для команды не нашелся подходящий обработчик</exception>
        [NotNull]
        IAddDocumentExceptionHandler SelectFor([NotNull] IAddDCCommand addDcCommand);
    }
}
