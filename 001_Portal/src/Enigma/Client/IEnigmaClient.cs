/*
 * Declares the main Enigma cryptography client: encrypting and decrypting data and XML, signing
 * and verifying CMS and XML signatures, hashing, and extracting certificates or detached content
 * from signatures. The Cades, Verification, Pdf and Xml properties lead to more specialised
 * clients. Most operations come as overload families that accept the same input as a Stream, a
 * byte array, a string, an XmlDocument or a request object, with an optional nullable timeout. The
 * drive-based calls and the task-based Encrypt and Decrypt take an optional sessionId after the
 * timeout.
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
    public interface IEnigmaClient
    {
        /// <summary>
        /// Decrypt and Encrypt each come in two families: the request-base overloads yield a
        /// Stream, while the task overloads yield an EncryptTaskResponse or DecryptTaskResponse.
        /// GetTaskState yields a CryptTaskState for a GetTaskRequest.
        /// </summary>
        Task<OperationResult<Stream>> Decrypt(DecryptRequestBase decryptRequest, TimeSpan? timeout = null);
        IEnigmaCadesClient Cades { get; }
        IEnigmaVerificationClient Verification { get; }
        IEnigmaPdfClient Pdf { get; }
        IEnigmaXmlClient Xml { get; }
        Task<OperationResult<Stream>> Encrypt(EncryptRequestBase encryptRequest, TimeSpan? timeout = null);
        Task<OperationResult<CryptTaskState>> GetTaskState(GetTaskRequest getTaskRequest, TimeSpan? timeout = null);
        Task<OperationResult<EncryptTaskResponse>> Encrypt(EncryptTaskRequest encryptTaskRequest, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<DecryptTaskResponse>> Decrypt(DecryptTaskRequest decryptTaskRequest, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// This Sign overload takes a SignRequest. The overloads after it take a certificate
        /// thumbprint and content as a Stream or bytes, with isAttached defaulting to false. Two of
        /// them add an X509IncludeOption, the .NET setting for which chain certificates are
        /// embedded.
        /// </summary>
        Task<OperationResult<Stream>> Sign(SignRequest request, TimeSpan? timeout = null);
        Task<OperationResult<Stream>> Sign( string thumbprint, Stream content, bool isAttached = false, TimeSpan? timeout = null);
        Task<OperationResult<Stream>> Sign(string thumbprint, byte[] content, bool isAttached = false, TimeSpan? timeout = null);
        Task<OperationResult<Stream>> Sign(string thumbprint, byte[] content, X509IncludeOption includeOptions, bool isAttached = false, TimeSpan? timeout = null);
        Task<OperationResult<Stream>> Sign(string thumbprint, Stream content, X509IncludeOption includeOptions, bool isAttached = false, TimeSpan? timeout = null);
        /// <summary>
        /// RawSign and RawSignHash take request objects and return typed responses instead of a
        /// Stream; RawVerify yields the same VerifySignatureResponse as VerifySignature.
        /// </summary>
        Task<OperationResult<RawSignResponse>> RawSign(RawSignRequest request, TimeSpan? timeout = null);
        Task<OperationResult<RawSignHashResponse>> RawSignHash(RawSignHashRequest request, TimeSpan? timeout = null);
        Task<OperationResult<VerifySignatureResponse>> RawVerify(RawVerifyRequest request, TimeSpan? timeout = null);
        /// <summary>
        /// Each extraction call has a Stream overload and a drive URL overload that adds an
        /// optional sessionId; GetCertificateFromEnvelopedCms yields an array of
        /// CertificatesFromEnvelopedCms.
        /// </summary>
        Task<OperationResult<GetCertificateFromSignatureResponse>> GetCertificateFromSignature( Stream signature, TimeSpan? timeout = null);
        Task<OperationResult<GetCertificateFromSignatureResponse>> GetCertificateFromSignature( string driveUrl, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<CertificatesFromEnvelopedCms[]>> GetCertificateFromEnvelopedCms( Stream envelopedCms, TimeSpan? timeout = null);
        Task<OperationResult<CertificatesFromEnvelopedCms[]>> GetCertificateFromEnvelopedCms( string driveUrl, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// The drive form of detached-content extraction has its own name,
        /// GetDetachedContentFromDriveCms, instead of being an overload.
        /// </summary>
        Task<OperationResult<Stream>> GetDetachedContentFromCms( Stream signedCms, TimeSpan? timeout = null);
        Task<OperationResult<Stream>> GetDetachedContentFromDriveCms( string driveUrl, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// CreateAttachedSignature takes a signature and content, while CreateDetachedSignature
        /// takes only a signature; each comes in byte-array and Stream forms and yields a Stream.
        /// </summary>
        Task<OperationResult<Stream>> CreateAttachedSignature(byte[] signature, byte[] content, TimeSpan? timeout = null);
        Task<OperationResult<Stream>> CreateAttachedSignature( Stream signature, Stream content, TimeSpan? timeout = null);
        Task<OperationResult<Stream>> CreateDetachedSignature(Stream signature, TimeSpan? timeout = null);
        Task<OperationResult<Stream>> CreateDetachedSignature(byte[] signature, TimeSpan? timeout = null);
        /// <summary>
        /// The hash algorithm is given either as a HashAlgorithm enum value or as an algorithmId
        /// string.
        /// </summary>
        Task<OperationResult<ComputeHashResponse>> ComputeHash( Stream content, HashAlgorithm algorithmType, TimeSpan? timeout = null);
        Task<OperationResult<ComputeHashResponse>> ComputeHash( Stream content, string algorithmId, TimeSpan? timeout = null);
        /// <summary>
        /// EncryptXml and DecryptXml accept an XmlDocument, a Stream or a string and yield the
        /// result as a string; EncryptXml also needs a certificate thumbprint.
        /// </summary>
        Task<OperationResult<string>> EncryptXml(XmlDocument xmlDocument, string certificateThumbprint, TimeSpan? timeout = null);
        Task<OperationResult<string>> EncryptXml(Stream xmlStream, string certificateThumbprint, TimeSpan? timeout = null);
        Task<OperationResult<string>> EncryptXml(string xmlString, string certificateThumbprint, TimeSpan? timeout = null);
        Task<OperationResult<string>> DecryptXml(XmlDocument encryptedXml, TimeSpan? timeout = null);
        Task<OperationResult<string>> DecryptXml(Stream encryptedXml, TimeSpan? timeout = null);
        Task<OperationResult<string>> DecryptXml(string encryptedXmlString, TimeSpan? timeout = null);
        /// <summary>
        /// Apart from this request overload, SignXml takes the XML and a thumbprint, with
        /// elementUri optional and canonicalizationMethod defaulting to NotSpecified.
        /// </summary>
        Task<OperationResult<string>> SignXml( SignXmlRequest request, TimeSpan? timeout = null);
        Task<OperationResult<string>> SignXml(Stream xmlStream, string thumbprint, string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified, TimeSpan? timeout = null);
        Task<OperationResult<string>> SignXml(byte[] xmlBytes, string thumbprint, string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified, TimeSpan? timeout = null);
        Task<OperationResult<string>> SignXml(XmlDocument xmlDocument, string thumbprint, string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified, TimeSpan? timeout = null);
        /// <summary>
        /// VerifyXmlSignature takes the XML as an XmlDocument, a Stream or a string, or a drive
        /// request with an optional sessionId.
        /// </summary>
        Task<OperationResult<VerifyXmlSignatureResponse>> VerifyXmlSignature(XmlDocument xmlDocument, TimeSpan? timeout = null);
        Task<OperationResult<VerifyXmlSignatureResponse>> VerifyXmlSignature(Stream xmlStream, TimeSpan? timeout = null);
        Task<OperationResult<VerifyXmlSignatureResponse>> VerifyXmlSignature(VerifyXmlSignatureUsingDriveRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<VerifyXmlSignatureResponse>> VerifyXmlSignature(string xmlString, TimeSpan? timeout = null);
        /// <summary>
        /// The template calls share SignXml's optional elementUri and canonicalizationMethod; the
        /// drive template call yields its own response type and takes an optional sessionId.
        /// </summary>
        Task<OperationResult<GetXmlTemplateWithDataForSignResponse>> GetXmlTemplateWithDataForSign( Stream xml, string thumbprint, string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified, TimeSpan? timeout = null);
        Task<OperationResult<GetXmlTemplateWithDataForSignDriveResponse>> GetXmlTemplateWithDataForSignDrive(Stream xml, string thumbprint, string elementUri = "", DataModel.Enigma.Requests.CanonicalizationMethod canonicalizationMethod = DataModel.Enigma.Requests.CanonicalizationMethod.NotSpecified, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// AddXmlSignatureValue takes a signatureValue together with either the XML as a Stream or
        /// an xmlTemplateUri plus an optional sessionId.
        /// </summary>
        Task<OperationResult<string>> AddXmlSignatureValue(Stream xml, string signatureValue, TimeSpan? timeout = null);
        Task<OperationResult<string>> AddXmlSignatureValue(string xmlTemplateUri, string signatureValue, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// VerifySignature is chosen by request type: four types, two of them with streams.
        /// VerifyUsingDriveSignature is the drive form and takes an optional sessionId.
        /// </summary>
        Task<OperationResult<VerifySignatureResponse>> VerifySignature(VerifySignatureRequest verifySignatureRequest, TimeSpan? timeout = null);
        Task<OperationResult<VerifySignatureResponse>> VerifySignature(VerifyAttachedSignatureRequest verifySignatureRequest, TimeSpan? timeout = null);
        Task<OperationResult<VerifySignatureResponse>> VerifySignature(VerifySignatureWithStreamsRequest verifySignatureRequest, TimeSpan? timeout = null);
        Task<OperationResult<VerifySignatureResponse>> VerifySignature(VerifyAttachedSignatureWithStreamRequest verifySignatureRequest, TimeSpan? timeout = null);
        Task<OperationResult<VerifySignatureResponse>> VerifyUsingDriveSignature( VerifySignatureUsingDriveRequest verifySignatureUsingDriveRequest, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// ExtendedVerifySignature takes either a signature with separate content or signed content
        /// alone, each as bytes or a Stream. ExtendedVerifyUsingDriveSignature takes URLs for both
        /// the content and the signature.
        /// </summary>
        Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifySignature( byte[] signature, byte[] content, TimeSpan? timeout = null);
        Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifySignature( Stream signature, Stream content, TimeSpan? timeout = null);
        Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifySignature(byte[] signedContent, TimeSpan? timeout = null);
        Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifySignature( Stream signedContent, TimeSpan? timeout = null);
        Task<OperationResult<ExtendedVerifySignatureResponse>> ExtendedVerifyUsingDriveSignature( string contentUrl, string signatureUrl, TimeSpan? timeout = null, string sessionId = null);
    }
}
