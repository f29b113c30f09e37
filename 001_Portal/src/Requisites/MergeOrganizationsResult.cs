/*
 * Wraps the outcome of an organization merge call as an OperationResult and adds a conflict
 * report. Each static factory fixes the status combination for one outcome: success, merge
 * conflict, other service error, or a failure status with no service error details. Only
 * CreateConflict passes conflicts through, so Conflicts is null for every other outcome. The
 * private constructor reshapes the service's EntityMergeConflicts into an
 * OrganizationsMergeConflicts.
 */
using System.Collections.Generic;
using System.Linq;
using Portal.Common;

namespace Portal.Requisites
{
    public sealed class MergeOrganizationsResult : OperationResult
    {
        public OrganizationsMergeConflicts Conflicts { get; }

        private MergeOrganizationsResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus,
            IList<string> serviceErrorMessages, EntityMergeConflicts conflicts)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            // A null conflicts argument leaves Conflicts null rather than an empty report.
            if (conflicts != null)
            {
                var organizationsConflicts = new OrganizationsMergeConflicts
                {
                    OrganizationConflicts = conflicts.EntityConflicts,
                    RepresentativeConflicts = conflicts.RepresentativeConflicts?.SelectMany(x => x.ConflictedRequisites).ToList(),
                    RepresentativeConflictsEx = conflicts.RepresentativeConflicts
                };
                Conflicts = organizationsConflicts;
            }
        }
        public static MergeOrganizationsResult CreateSuccessful(int responseCode)
        {
            return new MergeOrganizationsResult(OperationStatus.Success, responseCode, null, null, null); 
        }

        /// <summary>
        /// A merge conflict is not a separate OperationStatus: it is ServiceError tagged with
        /// ErrorStatus.MergeConflict, plus the conflict details.
        /// </summary>
        public static MergeOrganizationsResult CreateConflict(int responseCode, IList<string> errorMessages, EntityMergeConflicts conflicts)
        {
            return new MergeOrganizationsResult(OperationStatus.ServiceError, responseCode, ErrorStatus.MergeConflict, errorMessages, conflicts); 
        }

        public static MergeOrganizationsResult CreateServiceError(int responseCode,ErrorStatus errorStatus, IList<string> errorMessages)
        {
            return new MergeOrganizationsResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null); 
        }

        /// <summary>
        /// For failures without a service error status or messages, such as a local status; the
        /// response code may be absent.
        /// </summary>
        public static MergeOrganizationsResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return new MergeOrganizationsResult(status, responseCode, null, null, null);
        }
    }
}
