using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using JetBrains.Annotations;
using Portal.Auth;
using Portal.Common;

namespace Portal.ClientEx.Auth.Results
{
    /// <summary>
    /// <para>Результат регистрации по сертификату.</para>
    /// 
    /// <para>Содержит данные из ответа сервера в случае успешного запроса.</para>
    /// 
    /// <para>Также содержит информацию, позволяющую определить, удачно ли был обработан запрос со стороны сервиса
    /// и если нет - определить причину исключения.</para>
    /// </summary>
    /// <seealso cref="AuthByCertResult"/>
    [PublicAPI]
    public sealed class RegisterByCertResult : OperationResult
    {
        /// <summary>
        /// Агрегированный результат проcтроения цепочки сертификата ключа и цепочки корневого сертификата ключа.
        /// Используется только при запросах сервису Аэтерна (<see cref="IAetherClient"/>).
        /// </summary>
        public X509ChainStatusFlags? AggregateChainStatus;

        /// <summary> Ответ сервиса. </summary>
        public RegisterByCertResponse Response;

        /// <summary>
        /// All factories go through here so status, code and chain status stay consistent.
        /// </summary>
        private RegisterByCertResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus,
            IList<string> serviceErrorMessages, X509ChainStatusFlags? aggregateChainStatus,
            RegisterByCertResponse response = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            Response = response;
            AggregateChainStatus = aggregateChainStatus;
        }

        /// <summary> Создает успешный результат регистрации. </summary>
        public static RegisterByCertResult CreateSuccessful(RegisterByCertResponse response)
        {
            // Success is fixed at code 200 with NoError for the chain.
            return new RegisterByCertResult(OperationStatus.Success, 200, null, null,
                X509ChainStatusFlags.NoError, response);
        }

        /// <summary> Создает результат регистрации с ошибкой. </summary>
        /// <param name="response"> Ответ сервиса АСА. </param>
        /// <param name="statusCode"> HTTP код ответа. </param>
        /// <param name="errorStatus"> Код ошибки, сообщенный сервисом. </param>
        /// <param name="serviceErrorMessages"> Сообщения об ошибках, сообщенные сервисом. </param>
        /// <param name="aggregateChainStatus"> Агрегированный результат проcтроения цепочки сертификата ключа и цепочки корневого сертификата ключа. </param>
        public static RegisterByCertResult CreateError(RegisterByCertResponse response,
            int statusCode, ErrorStatus? errorStatus,
            IList<string> serviceErrorMessages,
            X509ChainStatusFlags? aggregateChainStatus)
        {
            // Service error that keeps the actual HTTP code and the chain status reported by the
            // service.
            return new RegisterByCertResult(OperationStatus.ServiceError, statusCode, errorStatus,
                serviceErrorMessages, aggregateChainStatus, response);
        }


        /// <summary> Создает результат регистрации с ошибкой. </summary>
        /// <param name="status">Статус обработки запроса.</param>
        /// <param name="responseCode"> HTTP код ответа. </param>
        public static RegisterByCertResult CreateError(
            OperationStatus status,
            int? responseCode = null)
        {
            // Client-side failure: no service details, no chain status and no response.
            return new RegisterByCertResult(status, responseCode, null, null, null);
        }

        /// <summary>
        /// Used by the generic result factory; the chain status is always null here.
        /// </summary>
        public static RegisterByCertResult CreateServiceError(
            int responseCode,
            ErrorStatus errorStatus,
            IList<string> errorMessages)
            => new RegisterByCertResult(
                OperationStatus.ServiceError,
                responseCode,
                errorStatus,
                errorMessages,
                null);
    }
}
