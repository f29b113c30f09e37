using System;
using Vostok.Logging.Abstractions;
using Portal.Common;
using Portal.DataModel.Enigma.Requests;
using Portal.DataModel.Enigma.Responses;
using Portal.Enigma.Client.Internal;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.Extensions;
using System.Threading.Tasks;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Enigma.Client
{
    using Portal.Common;
    using Portal.DataModel.Enigma.Requests;
    using Portal.DataModel.Enigma.Responses;
    using Portal.Enigma.Client.Internal;
    using System;
    using System.Threading.Tasks;
    using Vostok.Logging.Abstractions;
    using Portal.ClientEx.Common.ClusterClient;
    using Portal.ClientEx.Common.Extensions;

    /// <summary>
    /// Предоставляет методы для работы с сервисом Enigma.
    /// </summary>
    [Obsolete("Поддержка этого клиента в Enigma прекращается, используйте Enigma.Public")]
    public class EnigmaVerificationClient : IEnigmaVerificationClient
    {
        #region Constructor

        internal EnigmaVerificationClient(RequestBuilderFactory factory, IClusterClientRequestSender streamSender,ILog log)
        {
            this.factory = factory;
            this.streamSender = streamSender;
            this.log = log;
        }

        #endregion

        #region Extended Signature verification

        /// <summary>
        /// Проверить открепленную подпись документа.
        /// </summary>
        /// <param name="request">Параметры запроса.</param>
        /// <param name="timeout">Таймаут http-запроса. По умолчанию - стандратный http-таймаут.</param>
        /// <returns>Результат проверки подписи.</returns>
        /// <exception cref="CertificateAuthenticationException">Ошибки аутентификации. Обычно требуется переполучение сессии.</exception>
        /// <exception cref="EnigmaException">Прочие ошибки Enigma.</exception>
        /// <exception cref="TimeoutException">Таймаут запроса.</exception>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<ExtendedVerifySignatureAndCertificatesResponse>> VerifySignature(ExtendedVerifySignatureRequest request, TimeSpan? timeout = null)
        {
            // The signature length goes into the query so the service can split the single body
            // back into signature and content.
            var rb = factory.CreateRequestBuilderWithoutSessionId("POST", "enigma/v1.3/verifysignature/extended/content")
                .AppendToQuery("SignatureLength", request.Signature.Length)
                .AddBaseVerificationParams(request);
            // Order matters: the signature bytes come first and the content follows, matching the
            // length in the query; swapping them would break the split. A null Signature throws
            // before anything is sent.
            var req = rb.Build().WithContent(new StreamUnion(new System.IO.Stream[] { new System.IO.MemoryStream(request.Signature), request.Content }));

            return streamSender.SendAsync(
                req,
                RequestStrategy.Sequential1,
                EnigmaSuccessResponseMapper<ExtendedVerifySignatureAndCertificatesResponse>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Проверить присоединенную подпись документа.
        /// </summary>
        /// <param name="request">Параметры запроса.</param>
        /// <param name="timeout">Таймаут http-запроса. По умолчанию - стандратный http-таймаут.</param>
        /// <returns>Результат проверки подписи.</returns>
        /// <exception cref="CertificateAuthenticationException">Ошибки аутентификации. Обычно требуется переполучение сессии.</exception>
        /// <exception cref="EnigmaException">Прочие ошибки Enigma.</exception>
        /// <exception cref="TimeoutException">Таймаут запроса.</exception>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<ExtendedVerifySignatureAndCertificatesResponse>> VerifySignature(ExtendedVerifyAttachedSignatureRequest request, TimeSpan? timeout = null)
        {
            // An attached signature already carries its content, so the body is sent as one stream
            // with no length split, on the same route as the detached case.
            var rb = factory.CreateRequestBuilderWithoutSessionId("POST", "enigma/v1.3/verifysignature/extended/content")
                .AddBaseVerificationParams(request);
            var req = rb.Build()
                .WithContent(request.SignedContent);

            return streamSender
                .SendAsync(
                    req,
                    RequestStrategy.Sequential1,
                    EnigmaSuccessResponseMapper<ExtendedVerifySignatureAndCertificatesResponse>.Instance,
                    log,
                    timeout);
        }

        /// <summary>
        /// Проверить открепленную подпись документа по ссылкам на содержимое и подпись.
        /// </summary>
        /// <param name="request">Параметры запроса.</param>
        /// <param name="sessionId">Идентификатор сессии.</param>
        /// <param name="timeout">Таймаут http-запроса. По умолчанию - стандратный http-таймаут.</param>
        /// <returns>Результат проверки подписи.</returns>
        /// <exception cref="CertificateAuthenticationException">Ошибки аутентификации. Обычно требуется переполучение сессии.</exception>
        /// <exception cref="EnigmaException">Прочие ошибки Enigma.</exception>
        /// <exception cref="TimeoutException">Таймаут запроса.</exception>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<ExtendedVerifySignatureAndCertificatesResponse>> VerifySignature(ExtendedVerifySignatureUsingDriveRequest request, string sessionId, TimeSpan? timeout = null)
        {
            // Both the content and the signature are passed as references to stored files, so this
            // route needs a session id and sends no stream body.
            var rb = factory
                .CreateRequestBuilderWithSessionId("POST", "enigma/v1.3/verifysignature/extended", sessionId)
                .SetBody(new VerifySignatureUsingDriveRequestBase { ContentUrl = request.ContentUrl, SignatureUrl = request.SignatureUrl })
                .AddBaseVerificationParams(request);
            var req = rb.Build();
            return streamSender.SendAsync(
                req,
                RequestStrategy.Sequential1,
                EnigmaSuccessResponseMapper<ExtendedVerifySignatureAndCertificatesResponse>.Instance,
                log,
                timeout);
        }

        #endregion

        #region Fields

        private readonly RequestBuilderFactory factory;
        private readonly ILog log;
        private readonly IClusterClientRequestSender streamSender;

        #endregion
    }
}
