/*
 * Sends requests to the Enigma service for encryption, decryption, CMS signing and verification,
 * hashing and XML signing, using two Vostok cluster-client senders. It also exposes Cades,
 * Verification, Pdf and Xml sub-clients that share this instance's request factory, streaming
 * sender and log. Most operations build a request under "enigma/" plus API_VERSION, add query
 * parameters and then attach either a raw stream body or a JSON body. The request goes to a sender
 * with a retry strategy and a response mapper that turns the reply into an OperationResult. When
 * one body must carry two parts, the first part is read or encoded into bytes and placed ahead of
 * the second in a StreamUnion, and its byte length is sent in the query. Convenience overloads
 * wrap byte arrays, strings and XmlDocuments into streams and delegate to a single
 * request-building method per endpoint.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.Extensions;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.Enigma.Requests;
using Portal.DataModel.Enigma.Requests.Xml;
using Portal.DataModel.Enigma.Responses;
using Portal.Enigma.Client.OID;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Transport;
using Vostok.Logging.Abstractions;
using Vostok.Telemetry.Kontur;

namespace Portal.Enigma.Client
{
    // ReSharper disable once UnusedMember.Global
    internal class EnigmaClient : IEnigmaClient, IEnigmaXmlClientLegacy
    {
        /// <summary>
        /// Ends with a slash, so "enigma/" + API_VERSION + "decrypt" becomes "enigma/v1.3/decrypt".
        /// It is internal and static, so other types in the assembly can read it.
        /// </summary>
        internal static readonly string API_VERSION = "v1.3/";

        /// <summary>
        /// Upper bound for thumbprints sent in the Encrypt query string. A list of exactly 50 still
        /// goes into the URI as one comma-joined thumbprints parameter, while 51 or more move into
        /// the request body.
        /// </summary>
        private const int MaxThumbPrintsInUri = 50;
        
        /// <summary>
        /// Transport setup applied only to streamSender. Response streaming is on for every
        /// request, because the predicate ignores its argument and returns true, and Kontur
        /// distributed tracing is added. Every method here that returns a Stream result goes
        /// through this sender.
        /// </summary>
        private static readonly ClusterClientSetup EnigmaTransportConfig = config =>
        {
            config.SetupUniversalTransport(new UniversalTransportSettings
            {
                UseResponseStreaming = _ => true
            });
            config.SetupDistributedKonturTracing();
        };

        /// <summary>
        /// Built from the caller's UnderlyingClientSettings instead of EnigmaTransportConfig. It is
        /// used only by EncryptXml, DecryptXml, SignXml and AddXmlSignatureValue, which map the
        /// reply to a string with EnigmaRawContentResponseMapper.
        /// </summary>
        private readonly IClusterClientRequestSender defaultSender;
        /// <summary>
        /// Holds settings.AuthProvider and produces builders with or without a session id. The same
        /// instance is handed to all four sub-clients.
        /// </summary>
        private readonly RequestBuilderFactory factory;
        private readonly ILog log;

        /// <summary>
        /// Used only for the anonymous-object and task JSON bodies below. Requests passed straight
        /// to SetBody do not go through this field.
        /// </summary>
        private readonly Common.JsonSerializer serializer = new Common.JsonSerializer(activateProperties: true, omitClientNamespace: true);
        /// <summary>
        /// Sender configured with EnigmaTransportConfig. It serves most methods here and is the
        /// only sender passed to the sub-clients.
        /// </summary>
        private readonly IClusterClientRequestSender streamSender;

        /// <summary>
        /// Both senders share the cluster client factory, the Enigma response handler, the default
        /// timeout and the statistics log; they differ only in configOverride. The sub-clients are
        /// created last because they take factory and streamSender as arguments.
        /// </summary>
        internal EnigmaClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            
            streamSender = new ClusterClientRequestSender(
                clusterClientFactory: clusterClientFactory,
                responseHandler: ServiceResponseHandlerFactory.HandlerFor(ServiceType.Enigma),
                defaultTimeout: settings.DefaultTimeout,
                statisticsLog: settings.VostokLog,
                configOverride: EnigmaTransportConfig
            );

            // When UnderlyingClientSettings is null, the null-conditional passes null as
            // configOverride.
            defaultSender = new ClusterClientRequestSender(
                clusterClientFactory: clusterClientFactory,
                responseHandler: ServiceResponseHandlerFactory.HandlerFor(ServiceType.Enigma),
                defaultTimeout: settings.DefaultTimeout,
                statisticsLog: settings.VostokLog,
                configOverride: settings.UnderlyingClientSettings?.ToClusterClientSetup()
            );

            factory = new RequestBuilderFactory(settings.AuthProvider);

            // Each sub-client gets the same factory, streaming sender and log as this instance;
            // none of them receives defaultSender.
            Cades = new EnigmaCadesClient(
                factory: factory,
                streamSender: streamSender,
                log: log
            );

            Verification = new EnigmaVerificationClient(
                factory: factory,
                streamSender: streamSender,
                log: log
            );

            Pdf = new EnigmaPdfClient(
                factory: factory,
                streamSender: streamSender,
                log: log
            );

            Xml = new EnigmaXmlClient(
                factory: factory,
                streamSender: streamSender,
                log: log
            );
        }

        /// <summary>
        /// Streams the payload from GetStreamContent as the body of the decrypt endpoint and
        /// returns the reply as a Stream. A null content stream is rejected with ArgumentException
        /// before any request is built.
        /// </summary>
        public Task<OperationResult<Stream>> Decrypt(DecryptRequestBase decryptRequest, TimeSpan? timeout = null)
        {
            var content = decryptRequest.GetStreamContent();
            if (content == null)
            {
                throw new ArgumentException(@"contentStream");
            }

            // Encryption and decryption are built with the session-id variant of the factory,
            // unlike Sign and the XML calls, which use the variant without one.
            var request = factory.CreateRequestBuilderWithSessionId(
                method: "POST",
                uri: "enigma/" + API_VERSION + "decrypt"
            ).Build().WithContent(content);

            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1, mapper: StreamResponseMapper.Instance,
                log: log, timeout: timeout);
        }
        
        /// <summary>
        /// Cades and Verification carry Obsolete notices that point to Enigma.Public. Their setters
        /// are internal, so code in the assembly can replace the instances made in the constructor.
        /// </summary>
        [Obsolete("Поддержка этого клиента в Enigma прекращается, используйте Enigma.Public")]
        public IEnigmaCadesClient Cades { get; internal set; }

        [Obsolete("Поддержка этого клиента в Enigma прекращается, используйте Enigma.Public")]
        public IEnigmaVerificationClient Verification { get; internal set; }

        /// <summary>
        /// Xml is also called by GetXmlTemplateWithDataForSign and
        /// GetXmlTemplateWithDataForSignDrive below, so replacing it changes those calls too.
        /// </summary>
        public IEnigmaPdfClient Pdf { get; internal set; }
        public IEnigmaXmlClient Xml { get; internal set; }

        /// <summary>
        /// Builds one body that can hold up to three parts: optional certificate contents, optional
        /// thumbprints (only when there are more than MaxThumbPrintsInUri), then the plaintext.
        /// Zip, algorithmOid and zipEntryName are appended to the query before any of this.
        /// </summary>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<Stream>> Encrypt(EncryptRequestBase encryptRequest, TimeSpan? timeout = null)
        {
            var content = encryptRequest.GetStreamContent();
            if (content == null)
            {
                throw new ArgumentException(@"contentStream");
            }

            var requestBuilder = factory.CreateRequestBuilderWithSessionId(
                    method: "POST",
                    uri: "enigma/" + API_VERSION + "encrypt"
                )
                .AppendToQuery("zip", encryptRequest.Zip)
                .AppendToQuery("algorithmOid", encryptRequest.AlgorithmOid)
                .AppendToQuery("zipEntryName", encryptRequest.ZipEntryName);

            // A null or empty thumbprint list adds nothing here, so recipients can still come from
            // the certificate contents block below.
            if (encryptRequest.CertificateThumbprints != null &&
                encryptRequest.CertificateThumbprints.Count > 0)
            {
                // A long list moves into the body. The comma-joined UTF-8 bytes are placed in
                // front of content and their length is sent as ThumbprintsLength. Example: 60
                // thumbprints of 40 characters each give 60×40 + 59 commas = 2459 bytes, so
                // ThumbprintsLength=2459.
                if (encryptRequest.CertificateThumbprints.Count > MaxThumbPrintsInUri)
                {
                    var thumbprintsLen = Encoding.UTF8.GetBytes(string.Join(",", 
                        encryptRequest.CertificateThumbprints));
                    requestBuilder.AppendToQuery("ThumbprintsLength", thumbprintsLen.Length);
                    content =
                        new StreamUnion(
                            new MemoryStream(thumbprintsLen), content);
                }
                else
                {
                    // Up to 50 thumbprints are sent inline; for example, two thumbprints a and b
                    // become thumbprints=a,b in the query.
                    requestBuilder = requestBuilder.AppendToQuery(name: "thumbprints",
                        value: string.Join(",", encryptRequest.CertificateThumbprints));
                }
            }

            // Each certificate's raw bytes are Base64-encoded, joined with commas and encoded as
            // UTF-8, and the byte count goes in CertificatesLength. Example: two 3-byte
            // certificates give two 4-character Base64 strings and one comma, so
            // CertificatesLength=9.
            if (encryptRequest.CertificateContents != null &&
                encryptRequest.CertificateContents.Count > 0)
            {
                var thumbprintsLen = Encoding.UTF8.GetBytes(string.Join(",",
                    from bytes in encryptRequest.CertificateContents
                    select Convert.ToBase64String(bytes)));
                requestBuilder.AppendToQuery("CertificatesLength", thumbprintsLen.Length);
                // This wraps whatever content already is. When both blocks are present, the body
                // order is certificates, then thumbprints, then plaintext.
                content =
                    new StreamUnion(
                        new MemoryStream(thumbprintsLen), content);
            }

            var request = requestBuilder.Build().WithContent(content);
                
            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1, mapper: StreamResponseMapper.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// Reads the state of a task by taskId with a GET and maps the JSON reply to
        /// CryptTaskState. It runs with Forking3 rather than Sequential1, as do RawSignHash and
        /// ComputeHash.
        /// </summary>
        public Task<OperationResult<CryptTaskState>> GetTaskState(GetTaskRequest getTaskRequest, TimeSpan? timeout = null)
        {
            var request = factory.CreateRequestBuilderWithSessionId(
                    method: "GET",
                    uri: "enigma/" + API_VERSION + "tasks"
                )
                .AppendToQuery("taskId", getTaskRequest.TaskId)
                .Build();

            return streamSender.SendAsync(request, strategy: RequestStrategy.Forking3,
                mapper: EnigmaSuccessResponseMapper<CryptTaskState>.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// Only encryptTaskRequest.Task is serialized into the JSON body; Zip and ZipEntryName
        /// travel in the query. The optional sessionId is handed to the factory as given.
        /// </summary>
        public Task<OperationResult<EncryptTaskResponse>> Encrypt(EncryptTaskRequest encryptTaskRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            var requestBody = serializer.Serialize(encryptTaskRequest.Task);

            var request = factory
                .CreateRequestBuilderWithSessionId(
                    method: "POST", uri: "enigma/" + API_VERSION + "encrypt/enqueue", sessionId: sessionId)
                .SetBody(requestBody)
                .SetHeaderIfNotNullOrEmpty(name: "Content-Type", value: ContentTypeNames.Json)
                .AppendToQuery("zip", encryptTaskRequest.Zip)
                .AppendToQuery("zipEntryName", encryptTaskRequest.ZipEntryName)
                .Build();

            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<EncryptTaskResponse>.Instance,
                log: log, timeout: timeout);
        }
        
        /// <summary>
        /// The JSON body holds only InputUri, so no other member of DecryptTaskRequest is sent.
        /// </summary>
        public Task<OperationResult<DecryptTaskResponse>> Decrypt(DecryptTaskRequest decryptTaskRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            var requestBody = serializer.Serialize(new { InputUri = decryptTaskRequest.InputUri });

            var request = factory
                .CreateRequestBuilderWithSessionId(
                    method: "POST", uri: "enigma/" + API_VERSION + "decrypt/enqueue", sessionId: sessionId)
                .SetBody(requestBody)
                .SetHeaderIfNotNullOrEmpty(name: "Content-Type", value: ContentTypeNames.Json)
                .Build();

            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<DecryptTaskResponse>.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// Every Sign overload ends here. Thumbprint, include options, the attached flag and the
        /// validation level go in the query, and request.Content is the raw body. The request is
        /// built without a session id, and the reply is returned as a Stream.
        /// </summary>
        public Task<OperationResult<Stream>> Sign(SignRequest request, TimeSpan? timeout = null)
        {
            var requestBase = factory.CreateRequestBuilderWithoutSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "sign")
                .AppendToQuery("Thumbprint", request.Thumbprint)
                .AppendToQuery("IncludeOptions", request.IncludeOptions)
                .AppendToQuery("IsAttached", request.IsAttached)
                .AppendToQuery("CertificateValidationLevel", request.CertificateValidationLevel)
                .Build();
            
            requestBase = requestBase.WithContent(request.Content);
            
            return streamSender.SendAsync(request: requestBase, strategy: RequestStrategy.Sequential1,
                mapper: StreamResponseMapper.Instance, log: log, timeout: timeout);
        }

        /// <summary>
        /// Passes X509IncludeOption.ExcludeRoot as the include option; callers needing another
        /// value use the overloads that take includeOptions.
        /// </summary>
        public Task<OperationResult<Stream>> Sign(
            string thumbprint, 
            Stream content, 
            bool isAttached = false, 
            TimeSpan? timeout = null)
        {
            return Sign(thumbprint: thumbprint, content: content, 
                includeOptions: X509IncludeOption.ExcludeRoot, isAttached: isAttached, timeout: timeout);
        }

        /// <summary>
        /// The byte-array overloads wrap content in a MemoryStream. On these convenience paths
        /// CertificateValidationLevel is never set, so it keeps SignRequest's own default.
        /// </summary>
        public Task<OperationResult<Stream>> Sign(string thumbprint, byte[] content, 
            bool isAttached = false, TimeSpan? timeout = null)
        {
            return Sign(thumbprint, new MemoryStream(content),
                isAttached, timeout);
        }

        public Task<OperationResult<Stream>> Sign(string thumbprint, byte[] content, 
            X509IncludeOption includeOptions, bool isAttached = false,  TimeSpan? timeout = null)
        {
            return Sign(thumbprint, new MemoryStream(content),
                includeOptions, isAttached, timeout);
        }

        /// <summary>
        /// Packs the arguments into a SignRequest so that only one method builds the HTTP request.
        /// </summary>
        public Task<OperationResult<Stream>> Sign(string thumbprint, Stream content,
            X509IncludeOption includeOptions, bool isAttached = false, TimeSpan? timeout = null)
        {
            return Sign(new SignRequest
            {
                Content = content,
                Thumbprint = thumbprint,
                IncludeOptions = includeOptions,
                IsAttached = isAttached
            }, timeout: timeout);
        }
        
        /// <summary>
        /// Signs the raw content for the given thumbprint and maps the reply to a RawSignResponse
        /// instead of a stream. HashAlgorithmIdentifier is added to the query only when it is not
        /// null.
        /// </summary>
        public Task<OperationResult<RawSignResponse>> RawSign(RawSignRequest request, TimeSpan? timeout = null)
        {
            var requestBuilder = factory
                .CreateRequestBuilderWithoutSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "rawsign")
                .AppendToQuery("Thumbprint", request.Thumbprint)
                .AppendToQuery("CertificateValidationLevel", request.CertificateValidationLevel);
            if (request.HashAlgorithmIdentifier != null)
            {
                requestBuilder.AppendToQuery("HashAlgorithmIdentifier", request.HashAlgorithmIdentifier);
            }
            var requestModel = requestBuilder.Build().WithContent(request.Content);
            
            return streamSender.SendAsync(request: requestModel, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<RawSignResponse>.Instance, log: log, timeout: timeout);
        }
        
        /// <summary>
        /// The whole request object is handed to SetBody and nothing goes in the query. It runs
        /// with Forking3 on streamSender.
        /// </summary>
        public Task<OperationResult<RawSignHashResponse>> RawSignHash(RawSignHashRequest request, TimeSpan? timeout = null)
        {
            var requestModel = factory
                .CreateRequestBuilderWithoutSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "rawsign/hash"
                ).SetBody(request)
                .Build();
            
            return streamSender.SendAsync(request: requestModel, strategy: RequestStrategy.Forking3,
                mapper: EnigmaSuccessResponseMapper<RawSignHashResponse>.Instance, log: log, timeout: timeout);
        }
        
        /// <summary>
        /// The Base64 signature, the reverse flag and the hash algorithm identifier travel in the
        /// query, and the signed data is the body. When Certificate is present it is Base64-encoded
        /// and sent instead of Thumbprint, so a thumbprint set alongside a certificate is not sent.
        /// </summary>
        public Task<OperationResult<VerifySignatureResponse>> RawVerify(RawVerifyRequest request, TimeSpan? timeout = null)
        {
            var requestBuilder = factory
                .CreateRequestBuilderWithoutSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "rawverify")
                .AppendToQuery("signature", request.SignatureBase64)
                .AppendToQuery("reverse", request.Reverse)
                .AppendToQuery("hashAlgorithmIdentifier", request.HashAlgorithmIdentifier);
            if (request.Certificate != null)
            {
                requestBuilder.AppendToQuery("certificate", Convert.ToBase64String(request.Certificate));
            }
            else
            {
                requestBuilder.AppendToQuery("thumbprint", request.Thumbprint);
            }
            
            var requestModel = requestBuilder
                .Build()
                .WithContent(request.Content);
            return streamSender.SendAsync(request: requestModel, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<VerifySignatureResponse>.Instance, log: log, timeout: timeout);
        }
        
        /// <summary>
        /// The Stream overloads of the certificate and detached-content lookups post the CMS bytes
        /// to a path ending in /content, without a session id. The string overloads post a JSON
        /// reference, with a session id, to the same path minus /content.
        /// </summary>
        public Task<OperationResult<GetCertificateFromSignatureResponse>> GetCertificateFromSignature(
            Stream signature, TimeSpan? timeout = null)
        {
            var request = factory.CreateRequestBuilderWithoutSessionId(
                    method: "POST",
                    uri: "enigma/" + API_VERSION + "getcertificatefromsignature/content")
                .Build().WithContent(signature);

            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<GetCertificateFromSignatureResponse>.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// The reference is serialized under the name DriveUrl, whereas the enveloped-CMS and
        /// detached-content drive calls name it InputUri.
        /// </summary>
        public Task<OperationResult<GetCertificateFromSignatureResponse>> GetCertificateFromSignature(
            string driveUrl, TimeSpan? timeout = null, string sessionId = null)
        {
            var requestBody = serializer.Serialize(new { DriveUrl = driveUrl });
            
            var request = factory
                .CreateRequestBuilderWithSessionId(
                    method: "POST", uri: "enigma/" + API_VERSION + "getcertificatefromsignature", sessionId: sessionId)
                .SetBody(requestBody)
                .SetHeaderIfNotNullOrEmpty(name: "Content-Type", value: ContentTypeNames.Json)
                .Build();

            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<GetCertificateFromSignatureResponse>.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// The reply is mapped to an array of CertificatesFromEnvelopedCms rather than a single
        /// object.
        /// </summary>
        public Task<OperationResult<CertificatesFromEnvelopedCms[]>> GetCertificateFromEnvelopedCms(
            Stream envelopedCms, TimeSpan? timeout = null)
        {
            var request = factory.CreateRequestBuilderWithoutSessionId(
                    method: "POST",
                    uri: "enigma/" + API_VERSION + "getcertificatesfromenvelopedcms/content")
                .Build().WithContent(envelopedCms);

            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<CertificatesFromEnvelopedCms[]>.Instance,
                log: log, timeout: timeout);
        }

        public Task<OperationResult<CertificatesFromEnvelopedCms[]>> GetCertificateFromEnvelopedCms(
            string driveUrl, TimeSpan? timeout = null, string sessionId = null)
        {
            var requestBody = serializer.Serialize(new { InputUri = driveUrl });

            var request = factory
                .CreateRequestBuilderWithSessionId(
                    method: "POST", uri: "enigma/" + API_VERSION + "getcertificatesfromenvelopedcms", sessionId: sessionId)
                .SetBody(requestBody)
                .SetHeaderIfNotNullOrEmpty(name: "Content-Type", value: ContentTypeNames.Json)
                .Build();
            
            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<CertificatesFromEnvelopedCms[]>.Instance,
                log: log, timeout: timeout);
        }
        
        /// <summary>
        /// Posts the CMS as the body and returns the service reply as a Stream through
        /// StreamResponseMapper.
        /// </summary>
        public Task<OperationResult<Stream>> GetDetachedContentFromCms(
            Stream signedCms, TimeSpan? timeout = null)
        {
            var request = factory.CreateRequestBuilderWithoutSessionId(
                    method: "POST",
                    uri: "enigma/" + API_VERSION + "getdetachedcontentfromcms/content")
                .Build().WithContent(signedCms);

            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: StreamResponseMapper.Instance,
                log: log, timeout: timeout);
        }
        
        /// <summary>
        /// The drive reference is sent as InputUri in a JSON body with an explicit JSON
        /// Content-Type; the reply is still returned as a Stream.
        /// </summary>
        public Task<OperationResult<Stream>> GetDetachedContentFromDriveCms(
            string driveUrl, TimeSpan? timeout = null, string sessionId = null)
        {
            var requestBody = serializer.Serialize(new { InputUri = driveUrl });
            
            var requestModel = factory
                .CreateRequestBuilderWithSessionId(
                    method: "POST", uri: "enigma/" + API_VERSION + "getdetachedcontentfromcms", sessionId: sessionId)
                .SetBody(requestBody)
                .SetHeaderIfNotNullOrEmpty(name: "Content-Type", value: ContentTypeNames.Json)
                .Build();

            return streamSender.SendAsync(request: requestModel, strategy: RequestStrategy.Sequential1,
                mapper: StreamResponseMapper.Instance, log: log, timeout: timeout);
        }

        /// <summary>
        /// A null array fails in the MemoryStream constructor with ArgumentNullException before the
        /// checks in the Stream overload run.
        /// </summary>
        public Task<OperationResult<Stream>> CreateAttachedSignature(byte[] signature, byte[] content,
            TimeSpan? timeout = null)
        {
            return CreateAttachedSignature(
                new MemoryStream(signature), new MemoryStream(content), timeout);
        }

        /// <summary>
        /// Joins a detached signature and its content into one body. The signature is read fully
        /// into memory first, because its length must be known for the SignatureLength query
        /// parameter. The signature bytes are then sent ahead of the still-unread content stream.
        /// </summary>
        public async Task<OperationResult<Stream>> CreateAttachedSignature(
            Stream signature, Stream content, TimeSpan? timeout = null)
        {
            if (content == null)
            {
                throw new ArgumentException(@"content");
            }

            if (signature == null)
            {
                throw new ArgumentException(@"signature");
            }

            var signatureBytes = await signature.ReadContentAsync().ConfigureAwait(false);
            // An empty signature is rejected here rather than being sent as a zero-length leading
            // part.
            if (signatureBytes.Length == 0)
            {
                throw new ArgumentException(@"signatureBytes");
            }

            // Example: a 1024-byte signature adds SignatureLength=1024, and the body is those 1024
            // bytes followed by the content stream.
            var request = factory.CreateRequestBuilderWithoutSessionId(
                method: "POST",
                uri: "enigma/" + API_VERSION + "signature/attach/content").AppendToQuery("SignatureLength", signatureBytes.Length)
                .Build().WithContent(new StreamUnion(new MemoryStream(signatureBytes), content));

            return await streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: StreamResponseMapper.Instance, log: log, timeout: timeout).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the signature stream as the body of signature/detach/content; this overload makes
        /// no null or empty checks.
        /// </summary>
        public async Task<OperationResult<Stream>> CreateDetachedSignature(Stream signature,
            TimeSpan? timeout = null)
        {
            var request = factory.CreateRequestBuilderWithoutSessionId(
                    method: "POST",
                    uri: "enigma/" + API_VERSION + "signature/detach/content")
                .Build().WithContent(signature);

            return await streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: StreamResponseMapper.Instance, log: log, timeout: timeout).ConfigureAwait(false);
        }

        public Task<OperationResult<Stream>> CreateDetachedSignature(byte[] signature,
            TimeSpan? timeout = null)
        {
            return CreateDetachedSignature(new MemoryStream(signature), timeout);
        }
        
        /// <summary>
        /// Converts the enum to its OID string with ToOid and delegates to the string overload.
        /// </summary>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<ComputeHashResponse>> ComputeHash(
            Stream content, HashAlgorithm algorithmType, TimeSpan? timeout = null)
        {
            return ComputeHash(content, algorithmType.ToOid(), timeout);
        }

        /// <summary>
        /// The OID goes in the oid query parameter and the data in the body; the JSON reply maps to
        /// ComputeHashResponse.
        /// </summary>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<ComputeHashResponse>> ComputeHash(
            Stream content, string algorithmId, TimeSpan? timeout = null)
        {
            var request = factory
                .CreateRequestBuilderWithoutSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "hash")
                .AppendToQuery("oid", algorithmId)
                .Build().WithContent(content);
            
            return streamSender.SendAsync(request: request, strategy: RequestStrategy.Forking3,
                mapper: EnigmaSuccessResponseMapper<ComputeHashResponse>.Instance, 
                log: log, timeout: timeout);
        }

        /// <summary>
        /// GetXmlStream saves the document into a rewound MemoryStream before the Stream overload
        /// sends it.
        /// </summary>
        public Task<OperationResult<string>> EncryptXml(XmlDocument xmlDocument, string certificateThumbprint, TimeSpan? timeout = null)
        {
            return EncryptXml(GetXmlStream(xmlDocument), certificateThumbprint, timeout);
        }

        /// <summary>
        /// Encrypts XML for one certificate thumbprint. Unlike the CMS calls, it goes through
        /// defaultSender with Sequential2 and returns the reply body as a string.
        /// </summary>
        public Task<OperationResult<string>> EncryptXml(Stream xmlStream, string certificateThumbprint, TimeSpan? timeout = null)
        {
            var request = factory
                .CreateRequestBuilderWithoutSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "xml/encrypt")
                .AppendToQuery("thumbprint", certificateThumbprint)
                .Build().WithContent(xmlStream);

            return defaultSender.SendAsync(request: request, strategy: RequestStrategy.Sequential2,
                mapper: EnigmaRawContentResponseMapper.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// The string is turned into bytes with the encoding named in its XML declaration; see
        /// GetXmlEncoding.
        /// </summary>
        [Obsolete("Use EncryptXml(Stream ...) or EncryptXml(XmlDocument ...) instead")]
        public Task<OperationResult<string>> EncryptXml(string xmlString, string certificateThumbprint, TimeSpan? timeout = null)
        {
            return EncryptXml(GetXmlStream(xmlString), certificateThumbprint, timeout);
        }

        public Task<OperationResult<string>> DecryptXml(XmlDocument encryptedXml, TimeSpan? timeout = null)
        {
            return DecryptXml(GetXmlStream(encryptedXml), timeout);
        }

        /// <summary>
        /// Uses the same sender, strategy and string mapping as EncryptXml, but no thumbprint is
        /// sent.
        /// </summary>
        public Task<OperationResult<string>> DecryptXml(Stream encryptedXml, TimeSpan? timeout = null)
        {
            var request = factory
                .CreateRequestBuilderWithoutSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "xml/decrypt")
                .Build().WithContent(encryptedXml);

            return defaultSender.SendAsync(request: request, strategy: RequestStrategy.Sequential2,
                mapper: EnigmaRawContentResponseMapper.Instance,
                log: log, timeout: timeout);
        }

        [Obsolete("Use DecryptXml(Stream ...) or DecryptXml(XmlDocument ...) instead")]
        public Task<OperationResult<string>> DecryptXml(string encryptedXmlString, TimeSpan? timeout = null)
        {
            return DecryptXml(GetXmlStream(encryptedXmlString), timeout);
        }
        
        /// <summary>
        /// Thumbprint and certificateValidationLevel (as its enum name through ToString) are always
        /// added. elementUri, digestMethod and signatureMethod are added only when non-empty, so
        /// unset options are absent from the query.
        /// </summary>
        public Task<OperationResult<string>> SignXml(
            SignXmlRequest request, TimeSpan? timeout = null)
        {
            var requestBuilder = factory
                .CreateRequestBuilderWithoutSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "xml/sign")
                .AppendToQuery("thumbprint", request.Thumbprint)
                .AppendToQuery("certificateValidationLevel", request.CertificateValidationLevel
                    .ToString());
            if (!string.IsNullOrEmpty(request.ElementUri))
            {
                requestBuilder = requestBuilder.AppendToQuery("elementUri", request.ElementUri);
            }
            if (!string.IsNullOrEmpty(request.DigestMethod))
            {
                requestBuilder = requestBuilder.AppendToQuery("digestMethod", request.DigestMethod);
            }
            if (!string.IsNullOrEmpty(request.SignatureMethod))
            {
                requestBuilder = requestBuilder.AppendToQuery("signatureMethod", request.SignatureMethod);
            }
            // NotSpecified adds nothing; any other member is sent under its enum name.
            if (request.CanonicalizationMethod != DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified)
            {
                requestBuilder.AppendToQuery("canonicalizationMethod", request
                    .CanonicalizationMethod.ToString());
            }
            var requestModel = requestBuilder.Build()
                .WithContent(request.XmlStream);

            return defaultSender.SendAsync(request: requestModel, strategy: RequestStrategy.Sequential2,
                mapper: EnigmaRawContentResponseMapper.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// In this convenience form DigestMethod and SignatureMethod stay unset, and the default
        /// empty elementUri is dropped by the checks in SignXml(SignXmlRequest).
        /// </summary>
        public Task<OperationResult<string>> SignXml(Stream xmlStream, string thumbprint,
            string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified,
            TimeSpan? timeout = null)
        {
            var request = new SignXmlRequest
            {
                XmlStream = xmlStream,
                Thumbprint = thumbprint,
                ElementUri = elementUri,
                CanonicalizationMethod = canonicalizationMethod
            };
            return SignXml(request: request, timeout: timeout);
        }

        /// <summary>
        /// Wraps the bytes in a MemoryStream with no re-encoding, so they are sent exactly as
        /// given.
        /// </summary>
        public Task<OperationResult<string>> SignXml(byte[] xmlBytes, string thumbprint,
            string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified,
            TimeSpan? timeout = null)
        {
            return SignXml(xmlStream: new MemoryStream(xmlBytes), thumbprint: thumbprint,
                elementUri: elementUri, canonicalizationMethod: canonicalizationMethod, timeout: timeout);
        }

        /// <summary>
        /// The document is saved with GetXmlStream, so its own declared encoding decides the bytes
        /// sent.
        /// </summary>
        public Task<OperationResult<string>> SignXml(XmlDocument xmlDocument, string thumbprint,
            string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified,
            TimeSpan? timeout = null)
        {
            return SignXml(xmlStream: GetXmlStream(xmlDocument), thumbprint: thumbprint,
                elementUri: elementUri, canonicalizationMethod: canonicalizationMethod, timeout: timeout);
        }

        /// <summary>
        /// The string is encoded with the encoding from its declaration, or UTF-8 when none is
        /// found.
        /// </summary>
        [Obsolete("Use SignXml(Stream ...) or SignXml(XmlDocument ...) or SignXml(byte[]...) instead")]
        public Task<OperationResult<string>> SignXml(string xmlString, string thumbprint,
            string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified,
            TimeSpan? timeout = null)
        {
            return SignXml(xmlStream: GetXmlStream(xmlString), thumbprint: thumbprint,
                elementUri: elementUri, canonicalizationMethod: canonicalizationMethod, timeout: timeout);
        }
        
        /// <summary>
        /// Serializes the document with GetXmlStream and delegates to the Stream overload.
        /// </summary>
        [Obsolete("Use VerifyXmlSignature(Stream ...) instead")]
        public Task<OperationResult<VerifyXmlSignatureResponse>> VerifyXmlSignature(XmlDocument xmlDocument, TimeSpan? timeout = null)
        {
            return VerifyXmlSignature(GetXmlStream(xmlDocument), timeout);
        }

        /// <summary>
        /// Runs on streamSender with Forking2, the only call in this class with that strategy, and
        /// maps the JSON reply to VerifyXmlSignatureResponse.
        /// </summary>
        public Task<OperationResult<VerifyXmlSignatureResponse>> VerifyXmlSignature(Stream xmlStream, 
            TimeSpan? timeout = null)
        {
            var request =
                factory.CreateRequestBuilderWithoutSessionId(
                        method: "POST", uri: "enigma/" + API_VERSION + "xml/signature/verify")
                    .Build().WithContent(xmlStream);

            return streamSender.SendAsync(request, strategy: RequestStrategy.Forking2,
                mapper: EnigmaSuccessResponseMapper<VerifyXmlSignatureResponse>.Instance, log: log, timeout: timeout);
        }

        /// <summary>
        /// In this drive variant the request object is given to SetBody as is, with a session id,
        /// and the call runs with Sequential2 on streamSender.
        /// </summary>
        public Task<OperationResult<VerifyXmlSignatureResponse>> VerifyXmlSignature(VerifyXmlSignatureUsingDriveRequest request,
            TimeSpan? timeout = null, string sessionId = null)
        {
            var requestModel = factory
                .CreateRequestBuilderWithSessionId(
                    method: "POST", uri: "enigma/" + API_VERSION + "xml/signature/verify/drive", sessionId: sessionId)
                .SetBody(request).Build();

            return streamSender.SendAsync(request: requestModel, strategy: RequestStrategy.Sequential2,
                mapper: EnigmaSuccessResponseMapper<VerifyXmlSignatureResponse>.Instance,
                log: log, timeout: timeout);
        }

        [Obsolete("Use VerifyXmlSignature(Stream ...) instead")]
        public Task<OperationResult<VerifyXmlSignatureResponse>> VerifyXmlSignature(string xmlString,
            TimeSpan? timeout = null)
        {
            return VerifyXmlSignature(GetXmlStream(xmlString), timeout);
        }

        /// <summary>
        /// Packs the arguments into an XmlTemplateForSignRequest and delegates to the Xml
        /// sub-client.
        /// </summary>
        public Task<OperationResult<GetXmlTemplateWithDataForSignResponse>> GetXmlTemplateWithDataForSign(
            Stream xml, string thumbprint, string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified,
            TimeSpan? timeout = null)
        {
            return Xml.GetXmlTemplateWithDataForSign(new XmlTemplateForSignRequest
            {
                XmlStream = xml,
                Thumbprint = thumbprint,
                ElementUri = elementUri,
                CanonicalizationMethod = canonicalizationMethod
            }, timeout);
        }

        /// <summary>
        /// Same packing as the method above; in the sub-client call, sessionId comes before
        /// timeout.
        /// </summary>
        public Task<OperationResult<GetXmlTemplateWithDataForSignDriveResponse>> GetXmlTemplateWithDataForSignDrive(Stream xml, string thumbprint, string elementUri = "",
            DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified,
            TimeSpan? timeout = null, string sessionId = null)
        {
            return Xml.GetXmlTemplateWithDataForSignDrive(new XmlTemplateForSignRequest
            {
                XmlStream = xml,
                Thumbprint = thumbprint,
                ElementUri = elementUri,
                CanonicalizationMethod = canonicalizationMethod
            }, sessionId, timeout);
        }

        /// <summary>
        /// Posts the XML template as the body, with the signature value in the signatureValueBase64
        /// query parameter, so the value's size adds to the URI length.
        /// </summary>
        public Task<OperationResult<string>> AddXmlSignatureValue(Stream xml,
            string signatureValue, TimeSpan? timeout = null)
        {
            var requestBuilder = factory
                .CreateRequestBuilderWithoutSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "xml/signature/addsignaturevalue/content")
                .AppendToQuery("signatureValueBase64", signatureValue);
            var request = requestBuilder.Build().WithContent(xml);

            return defaultSender.SendAsync(request: request, strategy: RequestStrategy.Sequential2,
                mapper: EnigmaRawContentResponseMapper.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// The template reference and the signature value go in a JSON body instead of the query,
        /// and a session id is attached.
        /// </summary>
        public Task<OperationResult<string>> AddXmlSignatureValue(string xmlTemplateUri,
            string signatureValue, TimeSpan? timeout = null, string sessionId = null)
        {
            var requestBody = serializer.Serialize(new { XmlTemplateUri = xmlTemplateUri, SignatureValue = signatureValue });
            
            var request = factory
                .CreateRequestBuilderWithSessionId(
                    method: "POST", uri: "enigma/" + API_VERSION + "xml/signature/addsignaturevalue", sessionId: sessionId)
                .SetBody(requestBody)
                .SetHeaderIfNotNullOrEmpty(name: "Content-Type", value: ContentTypeNames.Json)
                .Build();

            return defaultSender.SendAsync(request: request, strategy: RequestStrategy.Sequential2,
                mapper: EnigmaRawContentResponseMapper.Instance, log: log, timeout: timeout);
        }

        /// <summary>
        /// Both arrays are wrapped in MemoryStreams and sent through the stream overload below.
        /// </summary>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<VerifySignatureResponse>> VerifySignature(VerifySignatureRequest verifySignatureRequest, TimeSpan? timeout = null)
        {
            var request = new VerifySignatureWithStreamsRequest
            {
                Content = new MemoryStream(verifySignatureRequest.Content),
                Signature = new MemoryStream(verifySignatureRequest.Signature),
                Thumbprint = verifySignatureRequest.Thumbprint
            };
            return VerifySignature(request, timeout);
        }

        /// <summary>
        /// Only the signed content and the thumbprint are carried over to the stream request.
        /// </summary>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<VerifySignatureResponse>> VerifySignature(VerifyAttachedSignatureRequest verifySignatureRequest, TimeSpan? timeout = null)
        {
            var requestCast = new VerifyAttachedSignatureWithStreamRequest
            {
                SignedContent = new MemoryStream(verifySignatureRequest.SignedContent),
                Thumbprint = verifySignatureRequest.Thumbprint
            };
            return VerifySignature(requestCast, timeout);
        }

        /// <summary>
        /// Reads the whole signature into memory to learn its length, then sends the signature
        /// bytes followed by the content in one body. SignatureLength and Thumbprint go in the
        /// query. Unlike CreateAttachedSignature, an empty signature is not rejected here and is
        /// sent with SignatureLength=0.
        /// </summary>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public async Task<OperationResult<VerifySignatureResponse>> VerifySignature(VerifySignatureWithStreamsRequest verifySignatureRequest, TimeSpan? timeout = null)
        {
            var signature = await verifySignatureRequest.Signature.ReadContentAsync().ConfigureAwait(false);

            var request = factory.CreateRequestBuilderWithSessionId(
                    method: "POST",
                    uri: "enigma/" + API_VERSION + "verifysignature/content")
                .AppendToQuery("SignatureLength", signature.Length)
                .AppendToQuery("Thumbprint", verifySignatureRequest.Thumbprint)
                .Build().WithContent(new StreamUnion(new MemoryStream(signature), verifySignatureRequest.Content));

            return await streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<VerifySignatureResponse>.Instance,
                log: log, timeout: timeout).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts to the same verifysignature/content path as the detached form but without
        /// SignatureLength, so the body is the signed content alone.
        /// </summary>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<VerifySignatureResponse>> VerifySignature(VerifyAttachedSignatureWithStreamRequest verifySignatureRequest,
            TimeSpan? timeout = null)
        {
            var request = factory.CreateRequestBuilderWithSessionId(
                    method: "POST", uri : "enigma/" + API_VERSION + "verifysignature/content")
                .AppendToQuery("Thumbprint", verifySignatureRequest.Thumbprint).Build()
                .WithContent(verifySignatureRequest.SignedContent);

            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<VerifySignatureResponse>.Instance,
                log: log, timeout: timeout);
        }
        
        /// <summary>
        /// The request object is given to SetBody as is, with the optional session id, on
        /// streamSender with Sequential1.
        /// </summary>
        [Obsolete("Поддержка этого метода в Enigma прекращается, используйте Enigma.Public")]
        public Task<OperationResult<VerifySignatureResponse>> VerifyUsingDriveSignature(
            VerifySignatureUsingDriveRequest verifySignatureUsingDriveRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory
                .CreateRequestBuilderWithSessionId(
                    method: "POST", 
                    uri: "enigma/" + API_VERSION + "verifysignature",
                    sessionId: sessionId)
                .SetBody(verifySignatureUsingDriveRequest).Build();

            return streamSender.SendAsync(request: request, 
                strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<VerifySignatureResponse>.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// The extended verification calls use the fixed prefix enigma/v1.2/ rather than
        /// API_VERSION, so changing API_VERSION does not move them.
        /// </summary>
        [Obsolete("Use Verification.VerifySignature(ExtendedVerifySignatureRequest ...) instead")]
        public Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifySignature(
            byte[] signature, byte[] content,
            TimeSpan? timeout = null)
        {
            return ExtendedVerifySignature(new MemoryStream(signature), new MemoryStream(content), timeout);
        }

        /// <summary>
        /// Uses the same length-prefixed body as VerifySignature with streams: the signature bytes
        /// come first, then the content, with SignatureLength in the query.
        /// </summary>
        [Obsolete("Use Verification.VerifySignature(ExtendedVerifySignatureRequest ...) instead")]
        public async Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifySignature(
            Stream signature, Stream content,
            TimeSpan? timeout = null)
        {
            var signatureBytes = await signature.ReadContentAsync().ConfigureAwait(false);

            var request = factory.CreateRequestBuilderWithSessionId(
                    method: "POST",
                    uri: "enigma/v1.2/verifysignature/extended/content")
                .AppendToQuery("SignatureLength", signatureBytes.Length)
                .Build().WithContent(new StreamUnion(new MemoryStream(signatureBytes), content));

            return await streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<ExtendedVerifySignatureResponse>.Instance,
                log: log, timeout: timeout).ConfigureAwait(false);
        }

        /// <summary>
        /// Wraps the attached signature in a MemoryStream and delegates to the Stream overload.
        /// </summary>
        [Obsolete("Use Verification.VerifySignature(ExtendedVerifyAttachedSignatureRequest ...) instead")]
        public Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifySignature(byte[] signedContent,
            TimeSpan? timeout = null)
        {
            return ExtendedVerifySignature(new MemoryStream(signedContent), timeout);
        }

        /// <summary>
        /// With no SignatureLength, the same extended path receives the signed content alone.
        /// </summary>
        [Obsolete("Use Verification.VerifySignature(ExtendedVerifyAttachedSignatureRequest ...) instead")]
        public Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifySignature(
            Stream signedContent, TimeSpan? timeout = null)
        {
            var request = factory.CreateRequestBuilderWithSessionId(
                    method: "POST", uri: "enigma/v1.2/verifysignature/extended/content")
                .Build().WithContent(signedContent);

            return streamSender.SendAsync(request, strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<ExtendedVerifySignatureResponse>.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// The two URLs are wrapped in a VerifySignatureUsingDriveRequestBase that becomes the
        /// body.
        /// </summary>
        [Obsolete("Use Verification.VerifySignature(ExtendedVerifySignatureUsingDriveRequest ...) instead")]
        public Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifyUsingDriveSignature(
            string contentUrl, string signatureUrl,
            TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory
                .CreateRequestBuilderWithSessionId(
                    method: "POST", 
                    uri: "enigma/v1.2/verifysignature/extended",
                    sessionId: sessionId)
                .SetBody(
                    new VerifySignatureUsingDriveRequestBase
                    {
                        ContentUrl = contentUrl,
                        SignatureUrl = signatureUrl
                    }).Build();

            return streamSender.SendAsync(request: request, 
                strategy: RequestStrategy.Sequential1,
                mapper: EnigmaSuccessResponseMapper<ExtendedVerifySignatureResponse>.Instance,
                log: log, timeout: timeout);
        }

        /// <summary>
        /// Finds the encoding declared in an XML string, so that GetXmlStream(string) produces the
        /// bytes that declaration names. Any exception, such as from malformed markup, an unknown
        /// encoding name or a null string, falls back to UTF-8. A first node with no encoding
        /// attribute also gives UTF-8.
        /// </summary>
        internal static Encoding GetXmlEncoding(string xmlString)
        {
            try
            {
                using (var stringReader = new StringReader(xmlString))
                {
                    // Fragment conformance relaxes the document-level rules the reader would
                    // otherwise apply to the text.
                    var settings = new XmlReaderSettings {ConformanceLevel = ConformanceLevel.Fragment};
                    var reader = XmlReader.Create(stringReader, settings);
                    // A single Read moves to the first node, and only that node is checked for an
                    // encoding attribute.
                    reader.Read();
                    var encodingAttribute = reader.GetAttribute("encoding");
                    if (encodingAttribute != null)
                    {
                        // GetEncoding throws for names the runtime does not know, and the catch
                        // below turns that into the UTF-8 fallback. Example: when GetAttribute
                        // returns "utf-16", the text is later encoded as UTF-16, two bytes per
                        // ASCII character.
                        return Encoding.GetEncoding(encodingAttribute);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
            return Encoding.UTF8;
        }

        /// <summary>
        /// Encodes the whole string with the encoding chosen by GetXmlEncoding. The stream starts
        /// at position 0 because it is built over the byte array.
        /// </summary>
        internal static MemoryStream GetXmlStream(string xmlString)
        {
            var encoding = GetXmlEncoding(xmlString);
            return new MemoryStream(encoding.GetBytes(xmlString));
        }

        /// <summary>
        /// XmlDocument.Save writes in the encoding the document's declaration names, or UTF-8 when
        /// it has none.
        /// </summary>
        internal static MemoryStream GetXmlStream(XmlDocument xmlDocument)
        {
            var xmlStream = new MemoryStream();
            xmlDocument.Save(xmlStream);
            // Rewinds after writing; otherwise the position stays at the end and the request would
            // read no bytes.
            xmlStream.Position = 0;
            return xmlStream;
        }
    }
}
