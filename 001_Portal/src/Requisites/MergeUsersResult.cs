/*
 * Wraps the outcome of a user merge call as an OperationResult and adds a UsersMergeConflicts
 * report. The static factories choose the status fields for success, merge conflict, other service
 * error, or a plain failure status. Only CreateConflict supplies conflicts, so Conflicts is null
 * in all other results. The private constructor converts the service's EntityMergeConflicts into
 * the user-specific shape.
 */
using System.Collections.Generic;
using System.Linq;
using Portal.Common;

namespace Portal.Requisites
{
    public sealed class MergeUsersResult : OperationResult
    {
        public UsersMergeConflicts Conflicts { get; }

        private MergeUsersResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus,
            IList<string> serviceErrorMessages, EntityMergeConflicts conflicts)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            // Conflicts is assigned only inside this branch, so a null argument leaves it null.
            if (conflicts != null)
            {
                var usersConflicts = new UsersMergeConflicts
                {
                    UserConflicts = conflicts.EntityConflicts,
                    RepresentativeConflicts = conflicts.RepresentativeConflicts?.SelectMany(x => x.ConflictedRequisites).ToList(),
                    RepresentativeConflictsEx = conflicts.RepresentativeConflicts
                };
                Conflicts = usersConflicts;
            }
        }
        public static MergeUsersResult CreateSuccessful(int responseCode)
        {
            return new MergeUsersResult(OperationStatus.Success, responseCode, null, null, null); 
        }

        /// <summary>
        /// Reported as ServiceError with ErrorStatus.MergeConflict, so callers tell conflicts apart
        /// by the error status.
        /// </summary>
        public static MergeUsersResult CreateConflict(int responseCode, IList<string> errorMessages, EntityMergeConflicts conflicts)
        {
            return new MergeUsersResult(OperationStatus.ServiceError, responseCode, ErrorStatus.MergeConflict, errorMessages, conflicts); 
        }

        public static MergeUsersResult CreateServiceError(int responseCode,ErrorStatus errorStatus, IList<string> errorMessages)
        {
            return new MergeUsersResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null); 
        }

        public static MergeUsersResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return new MergeUsersResult(status, responseCode, null, null, null);
        }
    }
}
