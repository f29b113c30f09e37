/*
 * Adapts CheckAccessResult's static creators to the generic IResultFactory<CheckAccessResult>
 * contract through one shared Instance, so generic request code can build error results of this
 * type.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.Cerberus
{
    public class CheckAccessResultFactory : IResultFactory<CheckAccessResult>
    {
        public static readonly CheckAccessResultFactory Instance =
            new CheckAccessResultFactory();

        /// <summary>
        /// No errorFixUrl is forwarded, so results built here always have ErrorFixUrl null.
        /// </summary>
        public CheckAccessResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            return CheckAccessResult.CreateServiceError(responseCode, errorStatus, errorMessages);
        }

        public CheckAccessResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return CheckAccessResult.CreateError(status, responseCode);
        }
    }
}
