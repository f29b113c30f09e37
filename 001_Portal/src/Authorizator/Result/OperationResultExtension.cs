/*
 * Extracts object ids from a failed operation result: when its error status says an object is not
 * bound to a container, each error message that parses as an Identifier is collected.
 */
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.Authorizator;

namespace Portal.Authorizator.Result
{
    public static class OperationResultExtension
    {
        public static List<Identifier> GetObjectIds(this OperationResult operationResult)
        {
            // && binds tighter than ||, so an empty list comes back when the status is neither of
            // the two binding errors, or when there are no messages.
            if (operationResult.ServiceErrorStatus != ErrorStatus.NotBoundToContainer
                && operationResult.ServiceErrorStatus != ErrorStatus.NotBoundedToCurrentContainer
                || operationResult.ServiceErrorMessages == null)
                return new List<Identifier>();

            var objectIds = new List<Identifier>();
            foreach (var item in operationResult.ServiceErrorMessages)
            {
                // Messages that do not parse are skipped, so messages of ["text", a valid id]
                // yield one id.
                if (Identifier.TryParse(item, out var identifier))
                    objectIds.Add(identifier);
            }
            return objectIds;
        }
    }
}
