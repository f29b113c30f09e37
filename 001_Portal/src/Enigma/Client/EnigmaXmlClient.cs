using System;
using Vostok.Logging.Abstractions;
using Portal.Common;
using Portal.DataModel.Enigma.Requests.Xml;
using Portal.DataModel.Enigma.Responses;
using Portal.Enigma.Client.Internal;
using System.Threading.Tasks;
using System.IO;
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Enigma.Client
{
    using Portal.Common;
    using Portal.DataModel.Enigma.Requests.Xml;
    using Portal.DataModel.Enigma.Responses;
    using Portal.Enigma.Client.Internal;
    using System;
    using System.IO;
    using Vostok.Clusterclient.Core.Model;
    using Vostok.Logging.Abstractions;
    using System.Threading.Tasks;
    using Portal.ClientEx.Common.ClusterClient;
    using Portal.ClientEx.Common.Extensions;

    /// <summary>
    /// Предоставляет методы для работы с сервисом Enigma.
    /// </summary>
    public class EnigmaXmlClient : IEnigmaXmlClient
    {
        #region Constructor

        internal EnigmaXmlClient(RequestBuilderFactory factory, IClusterClientRequestSender streamSender, ILog log)
        {
            this.factory = factory;
            this.streamSender = streamSender;
            this.log = log;
        }

        #endregion

        #region XML

        /// <summary>
        /// Получить шаблон для подписи xml.
        /// </summary>
        /// <param name="request">Параметры получения шаблона</param>
        /// <param name="timeout">Таймаут http-запроса. По умолчанию - стандратный http-таймаут.</param>
        /// <returns>Файл для подписи.</returns>
        /// <exception cref="CertificateAuthenticationException">Ошибки аутентификации. Обычно требуется переполучение сессии.</exception>
        /// <exception cref="EnigmaException">Прочие ошибки Enigma.</exception>
        /// <exception cref="TimeoutException">Таймаут запроса.</exception>
        public Task<OperationResult<GetXmlTemplateWithDataForSignResponse>> GetXmlTemplateWithDataForSign(XmlTemplateForSignRequest request, TimeSpan? timeout = null)
        {
            // The thumbprint and validation level are always sent; the validation level goes as
            // the enum name produced by ToString.
            var rb = factory.CreateRequestBuilderWithoutSessionId("POST", "enigma/v1.3/xml/signature/template")
                .AppendToQuery("thumbprint", request.Thumbprint)
                .AppendToQuery("certificateValidationLevel", request.CertificateValidationLevel.ToString());

            // Null and empty both mean the element reference is left out of the query, so the
            // service default applies.
            if (!string.IsNullOrEmpty(request.ElementUri))
                rb = rb.AppendToQuery("elementUri", request.ElementUri);

            // The result is not reassigned, unlike the element reference above, so this step
            // relies on AppendToQuery changing the builder in place.
            if (request.CanonicalizationMethod != DataModel.Enigma.Requests.CanonicalizationMethod.None)
                rb.AppendToQuery("canonicalizationMethod", request.CanonicalizationMethod.ToString());

            // The XML to be signed is sent as the raw body, so all options have to be in the query
            // before Build.
            var req = rb.Build().WithContent(request.XmlStream);

            return streamSender.SendAsync(
                req,
                RequestStrategy.Sequential2,
                EnigmaSuccessResponseMapper<GetXmlTemplateWithDataForSignResponse>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Подготовить шаблон для подписи xml.
        /// </summary>
        /// <param name="request">Параметры получения шаблона</param>
        /// <param name="sessionId">Идентификатор сессии.</param>
        /// <param name="timeout">Таймаут http-запроса. По умолчанию - стандратный http-таймаут.</param>
        /// <returns>Файл для подписи.</returns>
        /// <exception cref="CertificateAuthenticationException">Ошибки аутентификации. Обычно требуется переполучение сессии.</exception>
        /// <exception cref="EnigmaException">Прочие ошибки Enigma.</exception>
        /// <exception cref="TimeoutException">Таймаут запроса.</exception>
        public Task<OperationResult<GetXmlTemplateWithDataForSignDriveResponse>> GetXmlTemplateWithDataForSignDrive(XmlTemplateForSignRequest request, string sessionId, TimeSpan? timeout = null)
        {
            // Same query rules as the method above, but the route takes a session id and returns
            // the drive variant of the response.
            var rb = factory.CreateRequestBuilderWithSessionId("POST", "enigma/v1.3/xml/signature/template/drive", sessionId)
                .AppendToQuery("thumbprint", request.Thumbprint)
                .AppendToQuery("certificateValidationLevel", request.CertificateValidationLevel.ToString());

            if (!string.IsNullOrEmpty(request.ElementUri))
                rb = rb.AppendToQuery("elementUri", request.ElementUri);

            // None means the parameter is omitted entirely rather than sent as a value.
            if (request.CanonicalizationMethod != DataModel.Enigma.Requests.CanonicalizationMethod.None)
                rb.AppendToQuery("canonicalizationMethod", request.CanonicalizationMethod.ToString());

            var req = rb.Build().WithContent(request.XmlStream);

            return streamSender.SendAsync(
                req,
                RequestStrategy.Sequential2,
                EnigmaSuccessResponseMapper<GetXmlTemplateWithDataForSignDriveResponse>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Расширить XAdES-BES подпись до нужного Xades формата.
        /// </summary>
        /// <param name="request">Данные для расширения подписи.</param>
        /// <param name="timeout">Таймаут http-запроса. По умолчанию - стандратный http-таймаут.</param>
        /// <returns>Расширенная подпись XAdES-BES до нужного Xades формата.</returns>
        public Task<OperationResult<Stream>> Enhance(XmlEnhanceRequest request, TimeSpan? timeout = null)
        {
            // No query parameters are added; the service receives only the signature stream.
            var req = factory.CreateRequestBuilderWithoutSessionId("POST", "enigma/v1.3/xml/signature/enhance")
                .Build()
                .WithContent(request.Signature);

            // The result is returned as a raw stream instead of being mapped into a typed
            // response.
            return streamSender.SendAsync(
                req,
                RequestStrategy.Sequential2,
                StreamResponseMapper.Instance,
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
