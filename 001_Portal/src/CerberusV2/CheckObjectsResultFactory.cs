/*
 * Exposes CheckObjectsResult's static error constructors through IResultFactory as one stateless
 * shared Instance.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.CerberusV2
{
    internal class CheckObjectsResultFactory : IResultFactory<CheckObjectsResult>
    {
        public static readonly CheckObjectsResultFactory Instance = new CheckObjectsResultFactory();

        public CheckObjectsResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            // No fix URL or violations are available through the interface, so both stay null in
            // results made here.
            return CheckObjectsResult.CreateServiceError(responseCode, errorStatus, errorMessages, null);
        }

        public CheckObjectsResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return CheckObjectsResult.CreateError(status, responseCode);
        }
    }
}
