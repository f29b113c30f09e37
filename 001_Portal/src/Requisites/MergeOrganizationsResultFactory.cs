/*
 * Adapts MergeOrganizationsResult's static error constructors to
 * IResultFactory<MergeOrganizationsResult>. Code that only knows the interface can then build
 * error results of this type. The class holds no state, so the shared Instance can be reused by
 * every caller.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.Requisites
{
    internal class MergeOrganizationsResultFactory : IResultFactory<MergeOrganizationsResult>
    {
        public MergeOrganizationsResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            return MergeOrganizationsResult.CreateServiceError(responseCode, errorStatus, errorMessages);
        }

        public MergeOrganizationsResult CreateError(OperationStatus status, int? responseCode = default)
        {
            return MergeOrganizationsResult.CreateError(status, responseCode);
        }

        public static readonly MergeOrganizationsResultFactory Instance = new MergeOrganizationsResultFactory();
    }
}
