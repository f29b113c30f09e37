/*
 * Holds the outcome of an objects check in the same way as the access result. The base
 * OperationResult keeps the status and service error details, and this type adds the response
 * payload, an optional error-fix URL and a list of object constraints. Instances are built through
 * the static Create methods.
 */
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.Cerberus;

namespace Portal.Cerberus
{
    public class CheckObjectsResult : OperationResult
    {
        internal CheckObjectsResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus,
            IList<string> serviceErrorMessages, CheckObjectsResponse response, string errorFixUrl = null, List<IObjectsConstraints> constraints = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            this.response = response;
            ErrorFixUrl = errorFixUrl;
            Constraints = constraints;
        }

        public static CheckObjectsResult CreateSuccessful(int responseCode)
        {
            return new CheckObjectsResult(OperationStatus.Success, responseCode, null, null, null);
        }

        /// <summary>
        /// Constraints can travel with both successful and service-error results. The plain success
        /// overload and CreateError leave them null.
        /// </summary>
        public static CheckObjectsResult CreateSuccessful(int responseCode, CheckObjectsResponse response, List<IObjectsConstraints> constraints = null)
        {
            return new CheckObjectsResult(OperationStatus.Success, responseCode, null, null, response, null, constraints);
        }

        public static CheckObjectsResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages, string errorFixUrl = null, List<IObjectsConstraints> constraints = null)
        {
            return new CheckObjectsResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null, errorFixUrl, constraints);
        }

        public static CheckObjectsResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return new CheckObjectsResult(status, responseCode, null, null, null);
        }

        public string ErrorFixUrl { get; }


        /// <summary>
        /// Unlike Response, Constraints is readable without the success check, so it stays
        /// available on service-error results.
        /// </summary>
        public List<IObjectsConstraints> Constraints { get; }

        public CheckObjectsResponse Response
        {
            get
            {
                EnsureSuccess();
                return response;
            }
        }

        private readonly CheckObjectsResponse response;
    }
}
