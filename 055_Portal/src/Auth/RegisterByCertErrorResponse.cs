/*
 * ErrorResponse plus the combined X509 chain status flags for certificate registration.
 */
using System.Security.Cryptography.X509Certificates;
using Portal.Common;

namespace Portal.Auth
{
    public class RegisterByCertErrorResponse : ErrorResponse
    {
        public X509ChainStatusFlags? AggregateChainStatus;
    }
}
