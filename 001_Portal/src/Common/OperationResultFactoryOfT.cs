/*
 * Generic counterpart of OperationResultFactory: it builds error OperationResult<T> values, whose
 * response is the default of T, for handlers that work on typed results.
 */
using System.Collections.Generic;
using Portal.ClientEx.Common.PortalClient;

namespace Portal.Common
{
    internal class OperationResultFactory<T> : IResultFactory<OperationResult<T>>
    {
        /// <summary>
        /// Each closed T gets its own static instance, shared by all callers of that type.
        /// </summary>
        public static readonly OperationResultFactory<T> Instance = new OperationResultFactory<T>();

        public OperationResult<T> CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages) =>
            OperationResult<T>.CreateServiceError(responseCode, errorStatus, errorMessages);

        public OperationResult<T> CreateError(OperationStatus status, int? responseCode = null) =>
            OperationResult<T>.CreateError(status, responseCode);
    }
}
