/*
 * Exception for failed Portal requests, built either from a plain message or from an
 * OperationResult. With a result, it exposes the status, response code, error status and messages
 * and folds them into the message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Portal.Common
{
    public class PortalClientException : Exception
    {
        private readonly OperationResult operationResult;

        public PortalClientException(string message)
            : base(message)
        { }

        public PortalClientException(OperationResult result)
            : base(FormatMessage(result))
        {
            this.operationResult = result;
        }

        /// <summary>
        /// Without an OperationResult, these properties fall back to UnknownError, null and an
        /// empty list.
        /// </summary>
        public OperationStatus Status => operationResult?.Status ?? OperationStatus.UnknownError;

        public int? ServiceResponseCode => operationResult?.ServiceResponseCode;

        public ErrorStatus? ServiceErrorStatus => operationResult?.ServiceErrorStatus;

        public IList<string> ServiceErrorMessages => operationResult?.ServiceErrorMessages ?? new string[0];

        /// <summary>
        /// Needs a non-null result. Example: code 404, no error status and one message "m" give
        /// "Request failed with status '...'. Response code = '404'. Error messages:" followed by a
        /// line holding a tab and "---&gt; m".
        /// </summary>
        private static string FormatMessage(OperationResult result)
        {
            var sb = new StringBuilder();

            sb.AppendFormat("Request failed with status '{0}'. ", result.Status);

            if (result.ServiceResponseCode.HasValue)
            {
                sb.AppendFormat("Response code = '{0}'. ", result.ServiceResponseCode.Value);
            }

            if (result.ServiceErrorStatus.HasValue)
            {
                sb.AppendFormat("Error status = '{0}'. ", result.ServiceErrorStatus.Value);
            }

            if (result.ServiceErrorMessages.Any())
            {
                sb.AppendLine("Error messages:");
                foreach (var message in result.ServiceErrorMessages)
                {
                    // Each message sits on its own tab-indented line, so the text ends with a line
                    // break.
                    sb.Append('\t').AppendLine("---> " + message);
                }
            }

            return sb.ToString();
        }
    }
}
