/*
 * Declares three XML calls with optional timeouts. Two build a template with data for signing from
 * an XmlTemplateForSignRequest, either returned directly or as a drive response that needs a
 * required sessionId. Enhance takes an XmlEnhanceRequest and yields a Stream.
 */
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
    public interface IEnigmaXmlClient
    {
        Task<OperationResult<GetXmlTemplateWithDataForSignResponse>> GetXmlTemplateWithDataForSign(XmlTemplateForSignRequest request, TimeSpan? timeout = null);
        Task<OperationResult<GetXmlTemplateWithDataForSignDriveResponse>> GetXmlTemplateWithDataForSignDrive(XmlTemplateForSignRequest request, string sessionId, TimeSpan? timeout = null);
        Task<OperationResult<Stream>> Enhance(XmlEnhanceRequest request, TimeSpan? timeout = null);
    }
}
