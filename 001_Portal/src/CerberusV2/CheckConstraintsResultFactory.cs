/*
 * Adapts CheckConstraintsResult's static constructors to IResultFactory, exposed as one stateless
 * shared Instance.
 */
using Portal.Common;
using Portal.DataModel.CerberusV2;
using System.Collections.Generic;

namespace Portal.CerberusV2
{
    public class CheckConstraintsResultFactory : IResultFactory<CheckConstraintsResult>
    {
        public static readonly CheckConstraintsResultFactory Instance = new CheckConstraintsResultFactory();

        public CheckConstraintsResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            // The interface has no fix URL or violations, so service errors made here leave both
            // null.
            return CheckConstraintsResult.CreateServiceError(responseCode, errorStatus, errorMessages, null);
        }

        public CheckConstraintsResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return CheckConstraintsResult.CreateError(status, responseCode);
        }
    }
}
