/*
 * Lets generic request handling build CreatePandoraResourceResult failures through IResultFactory,
 * using one shared read-only Instance. Both methods forward to the result type's static
 * constructors. The service-error path here supplies no conflicting resource id, unlike the
 * Conflict branch of the response mapper.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Portal.Common;

// ReSharper disable once CheckNamespace
namespace Portal.ClientEx.Cerberus.V2_2
{
    [NotNull]
    internal class CreatePandoraResourceResultFactory : IResultFactory<CreatePandoraResourceResult>
    {
        public static readonly CreatePandoraResourceResultFactory Instance = new CreatePandoraResourceResultFactory();

        public CreatePandoraResourceResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            return CreatePandoraResourceResult.CreateServiceError(responseCode, errorStatus, errorMessages);
        }

        public CreatePandoraResourceResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return CreatePandoraResourceResult.CreateError(status, responseCode);
        }
    }
}
