using JetBrains.Annotations;
using Portal.Common;
using Portal.DataModel.Enigma.Requests;
using Portal.DataModel.Enigma.Responses;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.Extensions;
using Portal.DataModel.Enigma.Common;
using Portal.Enigma.Client.Internal;
using System;
using System.IO;
using System.Threading.Tasks;
using Vostok.Logging.Abstractions;

namespace Portal.Enigma.Client
{
    /// <summary>
    /// Клиент обеспечивающий доступ к CAdES методам сервиса Enigma.
    /// </summary>
    [Obsolete("Поддержка этого клиента в Enigma прекращается, используйте Enigma.Public")]
    public class EnigmaCadesClient : IEnigmaCadesClient
    {
        /// <summary>
        /// All calls go through streamSender with Sequential1. Verification results are mapped by
        /// EnigmaSuccessResponseMapper, while enhancement returns the raw response stream through
        /// StreamResponseMapper.
        /// </summary>
        [NotNull] private readonly RequestBuilderFactory factory;
        [NotNull] private readonly ILog log;
        [NotNull] private readonly IClusterClientRequestSender streamSender;

        internal EnigmaCadesClient(
            [NotNull] RequestBuilderFactory factory,
            [NotNull] IClusterClientRequestSender streamSender,
            [NotNull] ILog log)
        {
            // Dependencies are stored as given, without null checks.
            this.factory = factory;
            this.streamSender = streamSender;
            this.log = log;
        }

        /// <summary>
        /// Верификация подписи формата CAdES.
        /// Принимает на вход отсоединённую подпись и контент, по которому эта подпись была сделана.
        /// </summary>
        /// <param name="request">Платформенный объект, описывающий запрос к сервису Энигма.</param>
        /// <param name="timeout">Таймаут выполнения операции.</param>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<CadesVerifyResponse>> VerifySignature(
            [NotNull] CadesVerifyRequest request,
            TimeSpan? timeout = default)
        {
            // The detached signature and its content travel as one body: the signature bytes
            // wrapped in a MemoryStream plus the content stream. SignatureLength is sent so the
            // parts can be told apart; for a 2048-byte signature it is 2048.
            var clusterClientRequest = factory.CreateRequestBuilderWithoutSessionId("POST", "enigma/v1.3/cades/verify")
                .AppendToQuery("SignatureLength", request.Signature.Length)
                .AddBaseVerificationParams(request)
                .Build()
                .WithContent(new StreamUnion(new MemoryStream(request.Signature), request.Content));
            return streamSender.SendAsync<CadesVerifyResponse>(
                clusterClientRequest,
                RequestStrategy.Sequential1,
                EnigmaSuccessResponseMapper<CadesVerifyResponse>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Верификация подписи формата CAdES.
        /// В качестве параметра принимает поток, содержащий присоединённую
        /// (в Cades присоединённая подпись включает в себя контент, по которому она была сделана) подпись.
        /// </summary>
        /// <param name="request">Платформенный объект, описывающий запрос к сервису Энигма.</param>
        /// <param name="timeout">Таймаут выполнения операции.</param>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<CadesVerifyResponse>> VerifySignature(
            [NotNull] CadesVerifyAttachedRequest request,
            TimeSpan? timeout = default)
        {
            // An attached signature already holds its content, so only its stream is sent and no
            // SignatureLength is needed.
            var clusterClientRequest = factory.CreateRequestBuilderWithoutSessionId("POST", "enigma/v1.3/cades/verify")
                .AddBaseVerificationParams(request)
                .Build()
                .WithContent(request.SignedContent);
            return streamSender.SendAsync<CadesVerifyResponse>(
                clusterClientRequest,
                RequestStrategy.Sequential1,
                EnigmaSuccessResponseMapper<CadesVerifyResponse>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Верификация подписи формата CAdES.
        /// Принимает на вход отсоединённую подпись и хэширванные по определённым алгоритмам данные, по которым эта подпись была сделана.
        /// </summary>
        /// <param name="request">Платформенный объект, описывающий запрос к сервису Энигма.</param>
        /// <param name="timeout">Таймаут выполнения операции.</param>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<CadesVerifyResponse>> VerifySignature(
            [NotNull] CadesVerifyHashesRequest request,
            TimeSpan? timeout = default)
        {
            // There is no stream here. The signature and hashes go in the serialized body, with
            // the verification parameters added as in the other overloads.
            var clusterClientRequest = factory.CreateRequestBuilderWithoutSessionId("POST", "enigma/v1.3/cades/verify/hashes")
                .SetBody(new VerifySignatureByHashesRequestBase { Signature = request.Signature, Hashes = request.Hashes })
                .AddBaseVerificationParams(request)
                .Build();
            return streamSender.SendAsync<CadesVerifyResponse>(
                clusterClientRequest,
                RequestStrategy.Sequential1,
                EnigmaSuccessResponseMapper<CadesVerifyResponse>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Верификация подписи формата CAdES.
        /// Принимает на вход url к отсоединённой подписи и к контенту, по которому был сделан этот сигнатурный объект.
        /// </summary>
        /// <param name="request">Платформенный объект, описывающий запрос к сервису Энигма.</param>
        /// <param name="sessionId">Id сессии портала, c правом использования диска.</param>
        /// <param name="timeout">Таймаут выполнения операции.</param>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<CadesVerifyResponse>> VerifySignature(
            [NotNull] CadesVerifyDriveRequest request,
            [NotNull] string sessionId,
            TimeSpan? timeout = default)
        {
            // This is the only variant sent with a session id, since the service reads both files
            // from the drive by URL on behalf of that session.
            var clusterClientRequest = factory
                .CreateRequestBuilderWithSessionId("POST", "enigma/v1.3/cades/verify/drive", sessionId)
                .SetBody(new VerifySignatureUsingDriveRequestBase { SignatureUrl = request.SignatureUrl, ContentUrl = request.ContentUrl })
                .AddBaseVerificationParams(request)
                .Build();
            return streamSender.SendAsync<CadesVerifyResponse>(
                clusterClientRequest,
                RequestStrategy.Sequential1,
                EnigmaSuccessResponseMapper<CadesVerifyResponse>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Сервис попытается продлить действительность сигнатурного объекта. 
        /// Машина, на которой выполнится процедура продления, должна иметь доступ в интернет.
        /// Т.к. для продления класса Enigma посылт запросы по уже не действующей ссылке для получения OCSP ответа, списка CRL, штампа времени.
        /// А также для проверки возможности продления. Если при подписи был использован класс T\C T, система обратится в
        /// службу штампов времени однократно, старается обратиться в 1 службу, если не получается - переходит ко всем сразу (отказоустойчивость).
        /// </summary>
        /// <param name="request">Платформенный объект, описывающий запрос к сервису Энигма.</param>
        /// <param name="timeout">Таймаут выполнения операции.</param>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<Stream>> EnhanceSignature(
            [NotNull] CadesEnhanceRequest request,
            TimeSpan? timeout = default)
        {
            // The desired CAdES type goes in the query, and the signature stream is the whole
            // body.
            var clusterClientRequest = factory.CreateRequestBuilderWithoutSessionId("POST", "enigma/v1.3/cades/enhance")
                .AppendToQuery("CadesType", request.DesirableCadesType)
                .Build()
                .WithContent(request.Signature);
            return streamSender.SendAsync<Stream>(
                clusterClientRequest,
                RequestStrategy.Sequential1,
                StreamResponseMapper.Instance,
                log,
                timeout);
        }
    }
}
