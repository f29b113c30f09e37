using System;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers
{
    /// <summary>
    /// Отвечает за перехват и обработку исключений при добавлении документов.
    /// </summary>
    public interface IAddDocumentExceptionHandler
    {
        /// <summary>
        /// Runs the creating delegate under this handler's exception handling.
        /// </summary>
        void RunDcCommand([NotNull] Action create);

        /// <summary>
        /// Перехватывает исключение добавления документа,
        /// возвращает true и сообщысает пользователю - если удалось перехватить исключение.
        /// </summary>
        /// <param name="dc">DC, подлежащего удалению. Нуль, если добавление документа окончательно провалилось</param>
        /// <param name="exception">Брошенное исключение при добавлении документа</param>
        bool TryHandleDocumentException([CanBeNull] IDC dc, [CanBeNull] AddDocumentException exception);

        /// <summary>
        /// Second pass for an exception that the first attempt did not resolve.
        /// </summary>
        bool RetryHandleDocumentException([CanBeNull] IDC dc, [CanBeNull] AddDocumentException exception);
    }
}
