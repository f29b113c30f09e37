/*
 * Result of a Cerberus operations check. It extends OperationResult with an optional
 * CheckOperationsResponse and an ErrorFixUrl. The static creators set the status and codes. Only
 * CreateServiceError can set ErrorFixUrl, and only the two-argument CreateSuccessful stores a
 * response.
 */
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.Cerberus;
namespace Portal.Cerberus
{
    public class CheckOperationsResult : OperationResult
    {
        private readonly CheckOperationsResponse response;
        internal CheckOperationsResult(
            OperationStatus status,
            int? serviceResponseCode,
            ErrorStatus? serviceErrorStatus,
            IList<string> serviceErrorMessages,
            CheckOperationsResponse response,
            string errorFixUrl = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            this.response = response;
            ErrorFixUrl = errorFixUrl;
        }
        /// <summary>
        /// A success with no body: Response then returns null once the success check passes.
        /// </summary>
        public static CheckOperationsResult CreateSuccessful(int responseCode)
        {
            return new CheckOperationsResult(OperationStatus.Success, responseCode, null, null, null);
        }
        public static CheckOperationsResult CreateSuccessful(int responseCode, CheckOperationsResponse response)
        {
            return new CheckOperationsResult(OperationStatus.Success, responseCode, null, null, response);
        }
        public static CheckOperationsResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages, string errorFixUrl = null)
        {
            return new CheckOperationsResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null, errorFixUrl);
        }
        public static CheckOperationsResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return new CheckOperationsResult(status, responseCode, null, null, null);
        }
        public string ErrorFixUrl { get; }
        public CheckOperationsResponse Response
        {
            get
            {
                // The base class's EnsureSuccess runs before the stored response is handed out.
                EnsureSuccess();
                return response;
            }
        }
    }
}
