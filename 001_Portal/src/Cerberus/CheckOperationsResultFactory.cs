/*
 * Adapts the static creators of CheckOperationsResult to IResultFactory so generic response
 * handling can build this result type; the shared Instance holds no state.
 */
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.Cerberus;
namespace Portal.Cerberus
{
    internal class CheckOperationsResultFactory : IResultFactory<CheckOperationsResult>
    {
        public static readonly CheckOperationsResultFactory Instance = new CheckOperationsResultFactory();
        public CheckOperationsResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            // No ErrorFixUrl is passed, so results built here leave it null.
            return CheckOperationsResult.CreateServiceError(responseCode, errorStatus, errorMessages);
        }
        public CheckOperationsResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return CheckOperationsResult.CreateError(status, responseCode);
        }
    }
}
