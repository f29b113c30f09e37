/*
 * Declares two asynchronous calls that take an XML stream and a certificate thumbprint and wrap
 * their template response in an OperationResult, whose Response getter throws on a failed result.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Portal.Common;
using Portal.DataModel.Enigma.Responses;

namespace Portal.Enigma.Client
{
    /// <summary>
    /// The XML template calls as the Enigma client served them before the XML sub-client took them over.
    /// </summary>
    public interface IEnigmaXmlClientLegacy
    {
        /// <summary>
        /// Omitted arguments mean NotSpecified canonicalization and a null timeout.
        /// </summary>
        Task<OperationResult<GetXmlTemplateWithDataForSignResponse>> GetXmlTemplateWithDataForSign(Stream xml, string thumbprint, string elementUri = "",
            DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified,
            TimeSpan? timeout = null);

        /// <summary>
        /// Takes the same parameters plus an optional sessionId, and returns its own response type.
        /// </summary>
        Task<OperationResult<GetXmlTemplateWithDataForSignDriveResponse>> GetXmlTemplateWithDataForSignDrive(Stream xml, string thumbprint, string elementUri = "",
            DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified,
            TimeSpan? timeout = null, string sessionId = null);
    }
}
