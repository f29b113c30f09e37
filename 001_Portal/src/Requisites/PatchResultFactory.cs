/*
 * Adapts PatchResult's static error constructors to IResultFactory<PatchResult>, so
 * interface-based code can produce patch error results. The class is stateless, so its static
 * Instance is shared.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.Requisites
{
    internal class PatchResultFactory : IResultFactory<PatchResult>
    {
        public PatchResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            return PatchResult.CreateServiceError(responseCode, errorStatus, errorMessages);
        }

        public PatchResult CreateError(OperationStatus status, int? responseCode = default)
        {
            return PatchResult.CreateError(status, responseCode);
        }

        public static readonly PatchResultFactory Instance = new PatchResultFactory();
    }
}
