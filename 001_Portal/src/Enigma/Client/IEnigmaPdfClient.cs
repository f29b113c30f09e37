/*
 * Declares PDF signature verification in two forms, each yielding a PdfVerifyResponse: one from a
 * PdfVerifyRequest, and one from a PdfVerifyDriveRequest that also needs a required sessionId
 * placed before the optional timeout.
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
    public interface IEnigmaPdfClient
    {
        Task<OperationResult<PdfVerifyResponse>> VerifyPdfSignatures(PdfVerifyRequest clientRequest, TimeSpan? timeout = null);
        Task<OperationResult<PdfVerifyResponse>> VerifyPdfSignatures(PdfVerifyDriveRequest clientRequest, string sessionId, TimeSpan? timeout = null);
    }
}
