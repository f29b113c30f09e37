using System;
using System.Collections.Generic;
using Portal.ClientEx.Common.PortalClient;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Common
{
    /// <summary>
    /// Результат выполнения операции.
    /// </summary>
    public class OperationResult
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="OperationResult"/>.
        /// </summary>
        /// <param name="status">Общий статус операции.</param>
        /// <param name="serviceResponseCode">Код HTTP-ответа.</param>
        /// <param name="serviceErrorStatus">Статус ошибки, пришедшей в ответе.</param>
        /// <param name="serviceErrorMessages">Сообщения ошибок, пришедших в ответе.</param>
        internal OperationResult(
            OperationStatus status,
            int? serviceResponseCode,
            ErrorStatus? serviceErrorStatus,
            IList<string> serviceErrorMessages)
        {
            // A non-success status does not have to come with a response code or an error status;
            // both stay null for errors produced on the client side.
            Status = status;
            ServiceResponseCode = serviceResponseCode;
            ServiceErrorStatus = serviceErrorStatus;
            // The list is stored as given, and the property below replaces null with a shared
            // empty list.
            this.serviceErrorMessages = serviceErrorMessages;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="OperationResult"/> со статусом <see cref="OperationStatus.Success"/>.
        /// </summary>
        /// <param name="responseCode">Код HTTP-ответа.</param>
        /// <returns>Созданный результат.</returns>
        public static OperationResult CreateSuccessful(int responseCode) => new OperationResult(
            OperationStatus.Success, responseCode, null, null);

        /// <summary>
        /// Создает экземпляр класса <see cref="OperationResult"/> со статусом <see cref="OperationStatus.ServiceError"/>.
        /// </summary>
        /// <param name="responseCode">Код HTTP-ответа.</param>
        /// <param name="errorStatus">Статус ошибки, пришедшей в ответе.</param>
        /// <param name="errorMessages">Сообщения ошибок, пришедших в ответе.</param>
        /// <returns>Созданный результат.</returns>
        public static OperationResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages) =>
            new OperationResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages);

        /// <summary>
        /// Создает экземпляр класса <see cref="OperationResult"/> с указанным статусом и кодом HTTP-ответа.
        /// </summary>
        /// <param name="status">Желаемый статус операции.</param>
        /// <param name="responseCode">Код HTTP-ответа.</param>
        /// <returns>Созданный результат.</returns>
        public static OperationResult CreateError(OperationStatus status, int? responseCode = null) =>
            new OperationResult(status, responseCode, null, null);

        /// <summary>
        /// Gets статус операции.
        /// </summary>
        public OperationStatus Status { get; }

        /// <summary>
        /// Gets код HTTP-ответа.
        /// </summary>
        public int? ServiceResponseCode { get; }

        /// <summary>
        /// Gets статус ошибки, пришедшей в ответе.
        /// </summary>
        public ErrorStatus? ServiceErrorStatus { get; }

        /// <summary>
        /// Gets сообщения ошибок, пришедших в ответе.
        /// </summary>
        public IList<string>? ServiceErrorMessages => serviceErrorMessages ?? emptyMessages;

        /// <summary>
        /// This single empty array is shared by every result that has no messages, so callers get
        /// an empty list rather than null. It is fixed-size, so calls to Add or Remove on it throw.
        /// </summary>
        private static readonly IList<string> emptyMessages = Array.Empty<string>();
        /// <summary>
        /// Null when the result was created without error messages, for example on success or a
        /// client-side error.
        /// </summary>
        private readonly IList<string>? serviceErrorMessages;

        /// <summary>
        /// Проверяет статус операции.
        /// </summary>
        /// <returns>true, если в <see cref="Status"/> указано <see cref="OperationStatus.Success"/>, иначе false.</returns>
        public bool IsSuccessful() => Status == OperationStatus.Success;

        /// <summary>
        /// Вызывает исключение <see cref="PortalClientException"/>, если операция завершилась не успешно.
        /// </summary>
        public void EnsureSuccess()
        {
            // Every status except Success counts as a failure, including client-side errors that
            // carry no response code.
            if (!IsSuccessful())
            {
                // The exception wraps this whole result, so the status, code and messages are
                // still available to whoever catches it.
                throw new PortalClientException(this);
            }
        }
    }

    /// <summary>
    /// Набор методов расширения для работы с <see cref="OperationResult"/>.
    /// </summary>
    public static class OperationResultExtensions
    {
        /// <summary>
        /// Конвертирует один тип результата <see cref="OperationResult{T}"/> в другой по указанной функции.
        /// </summary>
        /// <typeparam name="TResult">Тип данных результата после конвертации.</typeparam>
        /// <typeparam name="TResponse">Тип данных результата до конвертации.</typeparam>
        /// <param name="operationResult">Результат до конвертации.</param>
        /// <param name="convert">Функция конвертации.</param>
        /// <returns>Новый результат после конвертации.</returns>
        public static OperationResult<TResult> AsResult<TResponse, TResult>(
            this OperationResult<TResponse> operationResult,
            Func<TResponse, TResult> convert
        ) =>
            operationResult.IsSuccessful()
                ? new OperationResult<TResult>(operationResult, convert(operationResult.Response))
                : new OperationResult<TResult>(operationResult, default!);
    }

}
