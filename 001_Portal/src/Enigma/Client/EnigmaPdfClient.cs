/*
 * Verifies PDF signatures through Enigma by building POST requests with the factory, adding the
 * base verification parameters from the client request, and sending them through the shared
 * request sender. Both paths use RequestStrategy.Sequential1 and map a successful reply to
 * PdfVerifyResponse via EnigmaSuccessResponseMapper. One path uploads the PDF itself without a
 * session, and the other passes only a document URL and needs a session id.
 */
using System;
using System.Threading.Tasks;
using Portal.Common;
using Portal.DataModel.Enigma.Requests;
using Portal.DataModel.Enigma.Responses;
using Portal.Enigma.Client.Internal;
using Vostok.Clusterclient.Core.Model;
using Vostok.Logging.Abstractions;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.Extensions;

namespace Portal.Enigma.Client
{
    public class EnigmaPdfClient : IEnigmaPdfClient
    {
        #region Constructor

        internal EnigmaPdfClient(RequestBuilderFactory factory, IClusterClientRequestSender streamSender, ILog log)
        {
            this.factory = factory;
            this.streamSender = streamSender;
            this.log = log;
        }

        #endregion

        #region IEnigmaPdfClient

        /// <summary>
        /// The PDF stream becomes the request content after Build, so the base parameters are added
        /// before the body is attached.
        /// </summary>
        public Task<OperationResult<PdfVerifyResponse>> VerifyPdfSignatures(PdfVerifyRequest clientRequest, TimeSpan? timeout = null)
        {
            var request = factory.CreateRequestBuilderWithoutSessionId(
                    "POST",
                    "enigma/v1.3/pdf/signature/verify")
                .AddBaseVerificationParams(clientRequest)
                .Build()
                .WithContent(clientRequest.PdfStream);

            // The timeout is forwarded unchanged, so a null value is passed through as is.
            return streamSender.SendAsync(
                request,
                RequestStrategy.Sequential1,
                EnigmaSuccessResponseMapper<PdfVerifyResponse>.Instance,
                log,
                timeout);
        }

        /// <summary>
        /// Drive variant: the body carries only the document URL, wrapped in
        /// VerifyDocumentDriveRequest, and the session id is attached by the factory.
        /// </summary>
        public Task<OperationResult<PdfVerifyResponse>> VerifyPdfSignatures(PdfVerifyDriveRequest clientRequest, string sessionId, TimeSpan? timeout = null)
        {
            var request = factory.CreateRequestBuilderWithSessionId(
                    "POST",
                    "enigma/v1.3/pdf/signature/verify/drive",
                    sessionId)
                .SetBody(new VerifyDocumentDriveRequest() { DocumentUrl = clientRequest.DocumentUrl })
                .AddBaseVerificationParams(clientRequest)
                .Build();

            return streamSender.SendAsync(
                request,
                RequestStrategy.Sequential1,
                EnigmaSuccessResponseMapper<PdfVerifyResponse>.Instance,
                log,
                timeout);
        }

        #endregion

        #region Fields
        
        private readonly RequestBuilderFactory factory;
        private readonly JsonSerializer serializer = new JsonSerializer(true, true);
        private readonly ILog log;
        private readonly IClusterClientRequestSender streamSender;
        #endregion
    }
}
