/*
 * Maps a set-password response to an OperationResult, accepting every code the shared successful
 * mapper accepts plus NotModified.
 */
using System.Collections.Generic;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Auth.Mappers
{
    internal class SetPasswordResponseMapper : IResponseMapper<OperationResult>
    {
        public static SetPasswordResponseMapper Instance = new SetPasswordResponseMapper();

        private static readonly SuccessfulResponseMapper successfulMapper = SuccessfulResponseMapper.Instance;

        public bool CanMap(Response response)
        {
            return successfulMapper.CanMap(response) || response.Code == ResponseCode.NotModified;
        }

        public OperationResult Map(Response response)
        {
            var responseCode = response.Code;
            // OK goes to the shared mapper. NotModified becomes a service error with
            // PWDHistoryErrorOld and an empty message list. Any other accepted code becomes an
            // UnknownError that carries its HTTP code.
            return responseCode == ResponseCode.OK
                ? successfulMapper.Map(response)
                : responseCode == ResponseCode.NotModified
                    ? OperationResult.CreateServiceError((int)responseCode, ErrorStatus.PWDHistoryErrorOld,
                        new List<string>())
                    : OperationResult.CreateError(OperationStatus.UnknownError, (int)responseCode);
        }
    }
}
