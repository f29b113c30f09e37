/*
 * Exposes MergeUsersResult's static error constructors through IResultFactory<MergeUsersResult>,
 * so generic handling code can create error results of this type. The factory has no fields, so
 * the single static Instance serves all callers.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.Requisites
{
    internal class MergeUsersResultFactory : IResultFactory<MergeUsersResult>
    {
        public MergeUsersResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            return MergeUsersResult.CreateServiceError(responseCode, errorStatus, errorMessages);
        }

        public MergeUsersResult CreateError(OperationStatus status, int? responseCode = default)
        {
            return MergeUsersResult.CreateError(status, responseCode);
        }

        public static readonly MergeUsersResultFactory Instance = new MergeUsersResultFactory();
    }
}
