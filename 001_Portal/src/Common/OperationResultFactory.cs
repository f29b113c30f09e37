/*
 * Adapts the non-generic OperationResult creators to IResultFactory, so response handlers can
 * build error results without knowing the result type.
 */
using System.Collections.Generic;
using Portal.ClientEx.Common.PortalClient;

namespace Portal.Common
{
    internal class OperationResultFactory : IResultFactory<OperationResult>
    {
        /// <summary>
        /// One shared, stateless instance serves every caller.
        /// </summary>
        public static readonly OperationResultFactory Instance = new OperationResultFactory();

        public OperationResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages) =>
            OperationResult.CreateServiceError(responseCode, errorStatus, errorMessages);

        public OperationResult CreateError(OperationStatus status, int? responseCode = null) =>
            OperationResult.CreateError(status, responseCode);
    }
}
