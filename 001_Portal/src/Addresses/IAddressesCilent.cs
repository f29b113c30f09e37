/*
 * Declares the addresses operations as async calls; each takes an optional timeout that defaults
 * to null and returns its payload wrapped in OperationResult. Each single call has a pack
 * counterpart that returns an array of the same result type.
 */
using Portal.ClientEx.Addresses;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel;
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Vostok.Logging.Abstractions;


namespace Portal.Addresses
{
    public interface IAddressesCilent
    {
        Task<OperationResult<Country[]>> GetCountriesAsync(CountriesRequest request, TimeSpan? timeout = null);
        Task<OperationResult<Address[]>> SuggestByFiasAsync(SuggestByFiasRequest request, TimeSpan? timeout = null);
        Task<OperationResult<VerificationResult>> VerifyAsync(VerificationRequest request, TimeSpan? timeout = null);
        Task<OperationResult<VerificationResult[]>> VerifyPackAsync(VerificationPackRequest request, TimeSpan? timeout = null);
        /// <summary>
        /// Takes the aoid directly rather than a request object, matching DecodeByAoIdRequest,
        /// which puts it into the URL path.
        /// </summary>
        Task<OperationResult<Address>> DecodeByAoIdAsync(Guid aoid, TimeSpan? timeout = null);
        Task<OperationResult<Address>> DecodeByFiasAsync(DecodeByFiasRequest request, TimeSpan? timeout = null);
        Task<OperationResult<Address[]>> DecodeByFiasPackAsync(DecodeByFiasPackRequest request, TimeSpan? timeout = null);
        Task<OperationResult<ResolveResult>> ResolveAsync(ResolveRequest request, TimeSpan? timeout = null);
        Task<OperationResult<ResolveResult[]>> ResolvePackAsync(ResolvePackRequest request, TimeSpan? timeout = null);
    }
}
