/*
 * Exposes CheckObjectsResult's creators through the IResultFactory<CheckObjectsResult> interface,
 * using one shared Instance.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.Cerberus
{
    public class CheckObjectsResultFactory : IResultFactory<CheckObjectsResult>
    {
        public static readonly CheckObjectsResultFactory Instance =
            new CheckObjectsResultFactory();

        /// <summary>
        /// Forwards with the defaults, so ErrorFixUrl and Constraints are null on results made
        /// here.
        /// </summary>
        public CheckObjectsResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            return CheckObjectsResult.CreateServiceError(responseCode, errorStatus, errorMessages);
        }

        public CheckObjectsResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return CheckObjectsResult.CreateError(status, responseCode);
        }
    }
}
