/*
 * Exposes CheckRolesResult's static error constructors through IResultFactory as one stateless
 * shared Instance.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.CerberusV2
{
    internal class CheckRolesResultFactory : IResultFactory<CheckRolesResult>
    {
        public static readonly CheckRolesResultFactory Instance = new CheckRolesResultFactory();

        public CheckRolesResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            // The interface supplies no fix URL or violations, so results made here leave both
            // null.
            return CheckRolesResult.CreateServiceError(responseCode, errorStatus, errorMessages, null);
        }

        public CheckRolesResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return CheckRolesResult.CreateError(status, responseCode);
        }
    }
}
