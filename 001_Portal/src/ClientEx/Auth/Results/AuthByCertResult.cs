using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using JetBrains.Annotations;
using Portal.Auth;
using Portal.Common;

namespace Portal.ClientEx.Auth.Results
{
    /// <summary>
    /// <para>Результат аутентификации/регистрации по сертификату.</para>
    /// 
    /// <para>Содержит данные из ответа сервера в случае успешного запроса.</para>
    /// 
    /// <para>Также содержит информацию, позволяющую определить, удачно ли был обработан запрос со стороны сервиса
    /// и если нет - определить причину исключения.</para>
    /// </summary>
    /// <seealso cref="RegisterByCertResult"/>
    [PublicAPI]
    public sealed class AuthByCertResult : OperationResult
    {
        /// <summary>
        /// Агрегированный результат проcтроения цепочки сертификата ключа и цепочки корневого сертификата ключа.
        /// Используется только при запросах сервису Аэтерна (<see cref="IAetherClient"/>).
        /// </summary>
        public X509ChainStatusFlags? AggregateChainStatus;

        /// <summary> Ответ сервиса. </summary>
        public AuthByCertResponse Response;

        /// <summary>
        /// Every public factory goes through this constructor, so status, code and chain status are
        /// set together.
        /// </summary>
        private AuthByCertResult(OperationStatus status, int? serviceResponseCode,
            ErrorStatus? serviceErrorStatus, IList<string> serviceErrorMessages,
            X509ChainStatusFlags? aggregateChainStatus,
            AuthByCertResponse response = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            Response = response;
            AggregateChainStatus = aggregateChainStatus;
        }

        /// <summary> Создает успешный результат аутентификации или регистрации. </summary>
        public static AuthByCertResult CreateSuccessful(AuthByCertResponse response)
        {
            // A success always reports code 200 and NoError for the chain, whether or not a chain
            // was actually built.
            return new AuthByCertResult(OperationStatus.Success, 200, null, null,
                X509ChainStatusFlags.NoError, response);
        }

        /// <summary> Создает результат аутентификации или регистрации с признаком недоверенного сертификата. </summary>
        /// <param name="response"> Ответ сервиса АСА. </param>
        /// <param name="errorStatus"> Код ошибки, сообщенный сервисом. </param>
        /// <param name="serviceErrorMessages"> Сообщения об ошибках, сообщенные сервисом. </param>
        /// <param name="aggregateChainStatus"> Агрегированный результат проcтроения цепочки сертификата ключа и цепочки корневого сертификата ключа. </param>
        public static AuthByCertResult CreateUntrustedCert(AuthByCertResponse response, ErrorStatus? errorStatus,
            IList<string> serviceErrorMessages, X509ChainStatusFlags? aggregateChainStatus)
        {
            // An untrusted certificate is reported as a service error with a fixed 403, keeping
            // the service response and chain status for diagnosis.
            return new AuthByCertResult(OperationStatus.ServiceError, 403, errorStatus,
                serviceErrorMessages, aggregateChainStatus, response);
        }

        /// <summary> Создает результат аутентификации или регистрации с признаком недоверенного сертификата по эвристике Аэтерн (2.0.0.0001) в качестве причины. </summary>
        /// <param name="response"> Ответ сервиса АСА. </param>
        /// <param name="errorStatus"> Код ошибки, сообщенный сервисом. </param>
        /// <param name="serviceErrorMessages"> Сообщения об ошибках, сообщенные сервисом. </param>
        /// <param name="aggregateChainStatus"> Агрегированный результат проcтроения цепочки сертификата ключа и цепочки корневого сертификата ключа. </param>
        public static AuthByCertResult CreateUntrustedHeuristic(AuthByCertResponse response, ErrorStatus? errorStatus,
            IList<string> serviceErrorMessages, X509ChainStatusFlags? aggregateChainStatus)
        {
            // The heuristic rejection is told apart from the plain untrusted case only by its
            // fixed 400 code.
            return new AuthByCertResult(OperationStatus.ServiceError, 400, errorStatus, serviceErrorMessages,
                aggregateChainStatus, response);
        }

        /// <summary> Создает результат аутентификации или регистрации с ошибкой. </summary>
        /// <param name="status">Статус обработки запроса.</param>
        /// <param name="responseCode"> HTTP код ответа. </param>
        public static AuthByCertResult CreateError(
            OperationStatus status,
            int? responseCode = null)
        {
            // Transport or client-side failure: no service error status, messages, chain status or
            // response.
            return new AuthByCertResult(status, responseCode, null, null, null);
        }


        /// <summary> Создает результат аутентификации или регистрации с ошибкой, сообщенной сервисом. </summary>
        /// <param name="responseCode"> HTTP код ответа. </param>
        /// <param name="errorStatus"> Код ошибки, сообщенный сервисом. </param>
        /// <param name="errorMessages"> Сообщения об ошибках, сообщенные сервисом. </param>
        /// <param name="aggregateChainStatus"> Агрегированный результат проcтроения цепочки сертификата ключа и цепочки корневого сертификата ключа. </param>
        public static AuthByCertResult CreateServiceError(
            int responseCode,
            ErrorStatus errorStatus,
            IList<string> errorMessages,
            X509ChainStatusFlags? aggregateChainStatus = null)
        {
            // Service errors built here carry no response body; the chain status is null unless
            // the caller passes one.
            return new AuthByCertResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages,
                aggregateChainStatus);
        }
    }
}
