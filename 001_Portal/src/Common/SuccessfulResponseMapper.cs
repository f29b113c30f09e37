/*
 * Maps any successful response code to a successful OperationResult that holds only the numeric
 * code; the body is ignored.
 */
using Vostok.Clusterclient.Core.Model;

namespace Portal.Common
{
    internal class SuccessfulResponseMapper : IResponseMapper<OperationResult>
    {
        public static readonly SuccessfulResponseMapper Instance = new SuccessfulResponseMapper();
        
        public bool CanMap(Response response)
        {
            return response.Code.IsSuccessful();
        }

        public OperationResult Map(Response response)
        {
            // For example, a 204 response becomes a success carrying 204.
            return OperationResult.CreateSuccessful((int) response.Code);
        }
    }
}
