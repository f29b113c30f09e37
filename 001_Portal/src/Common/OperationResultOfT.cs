using System.Collections.Generic;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Common
{
    /// <summary>
    /// Результат выполнения операции с данными в ответе.
    /// </summary>
    /// <typeparam name="TResponse">Тип данных в ответе.</typeparam>
    public sealed class OperationResult<TResponse> : OperationResult
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="OperationResult{TResponse}"/>.
        /// </summary>
        /// <param name="result">Базовый результат.</param>
        /// <param name="response">Данные в ответе.</param>
        internal OperationResult(OperationResult result, TResponse response)
            : base(result.Status, result.ServiceResponseCode, result.ServiceErrorStatus, result.ServiceErrorMessages)
        {
            // The status, code and messages are copied from the base result. On failure the data
            // passed here is normally default and stays hidden behind Response.
            this.response = response;
        }

        /// <summary>
        /// A failed result carried over with no data.
        /// </summary>
        internal OperationResult(OperationResult result)
            : this(result, default!)
        {
        }

        /// <summary>
        /// Private so that outside code builds results only through the static factories, which
        /// keep the status and the data consistent.
        /// </summary>
        private OperationResult(
            OperationStatus status,
            int? serviceResponseCode,
            ErrorStatus? serviceErrorStatus,
            IList<string>? serviceErrorMessages,
            TResponse response)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            // A failure status always comes with default data here, so reading the data is the
            // only step that checks success.
            this.response = response;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="OperationResult{TResponse}"/> со статусом <see cref="OperationStatus.Success"/>.
        /// </summary>
        /// <param name="responseCode">Код HTTP-ответа.</param>
        /// <param name="response">Данные в ответе.</param>
        /// <returns>Созданный результат.</returns>
        public static OperationResult<TResponse> CreateSuccessful(
            int responseCode,
            TResponse response) =>
            new OperationResult<TResponse>(OperationStatus.Success, responseCode, null, null, response);

        /// <summary>
        /// Создает экземпляр класса <see cref="OperationResult{TResponse}"/> со статусом <see cref="OperationStatus.ServiceError"/>.
        /// </summary>
        /// <param name="responseCode">Код HTTP-ответа.</param>
        /// <param name="errorStatus">Статус ошибки, пришедшей в ответе.</param>
        /// <param name="errorMessages">Сообщения ошибок, пришедших в ответе.</param>
        /// <returns>Созданный результат.</returns>
        public static OperationResult<TResponse> CreateServiceError(
            int responseCode,
            ErrorStatus errorStatus,
            IList<string> errorMessages) =>
            new OperationResult<TResponse>(
                OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, default!);

        /// <summary>
        /// Создает экземпляр класса <see cref="OperationResult{TResponse}"/> с указанным статусом и кодом HTTP-ответа.
        /// </summary>
        /// <param name="status">Желаемый статус операции.</param>
        /// <param name="responseCode">Код HTTP-ответа.</param>
        /// <returns>Созданный результат.</returns>
        public static OperationResult<TResponse> CreateError(OperationStatus status, int? responseCode = null) =>
            new OperationResult<TResponse>(status, responseCode, null, null, default!);

        /// <summary>
        /// Gets данные в ответе.
        /// </summary>
        public TResponse Response
        {
            // Reading the data of a failed result throws PortalClientException rather than
            // returning default.
            get
            {
                // This check must stay before the return; without it callers would silently get
                // default(TResponse) on failure.
                EnsureSuccess();
                // After a success check, null can only come from the service or mapper itself, so
                // the null-forgiving operator is applied here.
                return response!;
            }
        }

        /// <summary>
        /// Returns the same instance typed as the base class. It is a cast, not a copy.
        /// </summary>
        internal OperationResult WithoutResponse => this;

        private readonly TResponse response;
    }
}
