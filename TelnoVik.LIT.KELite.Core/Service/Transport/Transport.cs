// TelnoVik.LIT.KELite.Core.Service.Transport: the reporting service as one account reaches it: the KELite API (part 098)
// and the KE API's docflow services (part 096), signed in with the account's certificate, over the connection settings.
// Docflows are sent and received through it.
using System;
using System.Net;
using KE.API;
using KE.API.ExternApiService;
using KE.API.ExternDocflowServiceV2;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.FSPrinterV3;
using Kontur.KELite.Api.Client;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.KELite.Core.Service.Transport
{
    public interface IKETransport
    {
        IAccount Account { get; }

        /// <summary>The KELite API: accounts, organizations, certificates, opportunities, the docflows' lists.</summary>
        IKELiteApiClient KELiteApi { get; }

        /// <summary>The docflows API (version 2): sending docflows and transactions, reading them and their documents.</summary>
        IExternDocflowsApiV2Service DocflowsApi { get; }

        /// <summary>The letters of the docflows API (version 2): its docflows of the kind "letter".</summary>
        IApiDocflowService<LetterDocflowDescription> LettersApi { get; }

        /// <summary>The print service: the printed forms of documents.</summary>
        IFSPrinterClientV3 PrintService { get; }

        /// <summary>The docflows API of version 1 (XML).</summary>
        IExternApiService ExternApi { get; }

        /// <summary>The abonent, user and organization (by the service's id of the organization) a docflow is sent for.</summary>
        AUO GetAuo(Guid organizationId);

        /// <summary>Content the service encrypted for the account's certificate, decrypted with its private key.</summary>
        byte[] Decrypt(byte[] encryptedContent);
    }

    /// <summary>The description of a letter's docflow: the contact it goes to, the insurer's registration number of a letter to the pension fund, its topic, the letter it answers.</summary>
    public class LetterDocflowDescription : IDocflowDescription
    {
        public string Recipient { get; set; }
        public string RegistrationNumber { get; set; }
        public string Subject { get; set; }
        public Guid? ParentDocflowId { get; set; }
    }

    public interface IKETransportFactory
    {
        IKETransport CreateFor(IAccount account);
    }

    /// <summary>Content that came for the account could not be decrypted with its certificate.</summary>
    public class DecryptionException : Exception
    {
        public DecryptionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>A web service of the reporting service answered with an error, or could not be reached.</summary>
    public class KEWebServiceException : Exception
    {
        public KEWebServiceException(string message, HttpStatusCode? statusCode, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
        }

        /// <summary>The status the service answered with; none when it gave no answer.</summary>
        public HttpStatusCode? StatusCode { get; }
    }
}
