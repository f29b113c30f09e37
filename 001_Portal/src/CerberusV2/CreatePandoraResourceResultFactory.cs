/*
 * Adapts CreatePandoraResourceResult's static error constructors to IResultFactory through one
 * stateless shared Instance.
 */
using Portal.Common;
using Portal.DataModel.CerberusV2;
using System.Collections.Generic;

namespace Portal.CerberusV2
{
    internal class CreatePandoraResourceResultFactory : IResultFactory<CreatePandoraResourceResult>
    {
        public static readonly CreatePandoraResourceResultFactory Instance = new CreatePandoraResourceResultFactory();

        public CreatePandoraResourceResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            // Passes null for the conflicting id, so results made through this factory never carry
            // one; a caller that needs it must use the static method directly.
            return CreatePandoraResourceResult.CreateServiceError(responseCode, errorStatus, errorMessages, null);
        }

        public CreatePandoraResourceResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return CreatePandoraResourceResult.CreateError(status, responseCode);
        }
    }
}
