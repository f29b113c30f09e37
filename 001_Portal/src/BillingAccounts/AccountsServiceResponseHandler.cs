/*
 * Turns a cluster response into a typed result when the given mapper declines it. A non-empty body
 * that parses as ErrorResponse supplies the error status and messages. Otherwise the result gets
 * UnknownServiceResponse, with the raw body as its only message.
 */
using System.Collections.Generic;
using Portal.ClientEx.Common;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.BillingAccounts
{
    internal class AccountsServiceResponseHandler : IServiceResponseHandler
    {
        public TResult CreateResult<TResult>(Response response, IResultFactory<TResult> resultFactory, IResponseMapper<TResult> mapper) where TResult : OperationResult
        {
            // The mapper goes first, so error parsing runs only for responses it cannot map.
            if (mapper.CanMap(response))
                return mapper.Map(response);
            if (response.Content.Length > 0 && JsonSerializer.Instance.TryDeserialize(response.Content.ToMemoryStream(), out ErrorResponse errorResponse))
            {
                return resultFactory.CreateServiceError((int)response.Code, errorResponse.ErrorStatus, errorResponse.ErrorMessages);
            }
            return resultFactory.CreateServiceError((int)response.Code, ErrorStatus.UnknownServiceResponse, new List<string> { response.Content.ToString() });
        }
    }
}
