// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION: the core of the requests to the information service, and the
// check that the organization whose statement a request asks for is one of the accounts'.
namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION
{
    /// <summary>Requests to the information service.</summary>
    public interface IIonCore : IDCCore
    {
        /// <summary>Makes the request's file into a docflow for the organization that sends it.</summary>
        DCCreationResult<IFnsIonDC> CreateDCFromFile(string fileName);
    }

    /// <summary>Whether the organization whose statement a request asks for is one of the accounts'.</summary>
    public interface IFnsIonPayerOrganizationChecker
    {
        /// <summary>
        /// True when an enabled account has the organization. Otherwise false when silent is set, and else an
        /// AddDocumentWarningException that names the organization.
        /// </summary>
        bool CheckOrganizationExists(IFnsIonDC dc, bool silent);
    }
}
