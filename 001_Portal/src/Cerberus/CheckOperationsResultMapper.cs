/*
 * Maps a check-operations HTTP response to a CheckOperationsResult, accepting only the 200, 401
 * and 403 codes that CanMap reports.
 */
using System;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Cerberus
{
    internal class CheckOperationsResultMapper : IResponseMapper<CheckOperationsResult>
    {
        public static readonly CheckOperationsResultMapper Instance = new CheckOperationsResultMapper();
        
        public bool CanMap(Response response)
        {
            return response.Code == ResponseCode.Ok || response.Code == ResponseCode.Unauthorized ||
                   response.Code == ResponseCode.Forbidden;
        }

        public CheckOperationsResult Map(Response response)
        {
            switch (response.Code)
            {
                case ResponseCode.Ok:
                    // On 200 the body is read as the operations check response and wrapped with
                    // the numeric status code.
                    var result = JsonSerializer.Instance.Deserialize<CheckOperationsResponse>(response.Content.ToMemoryStream());
                    return CheckOperationsResult.CreateSuccessful((int) response.Code, result);

                case ResponseCode.Unauthorized:
                case ResponseCode.Forbidden:
                    // 401 and 403 bodies are parsed with the same error type the check-access
                    // mapper uses. Their status, messages and fix URL become a service error.
                    var errorResult = JsonSerializer.Instance.Deserialize<CheckAccessErrorResponse>(response.Content.ToMemoryStream());
                    return CheckOperationsResult.CreateServiceError((int) response.Code, errorResult.ErrorStatus, errorResult.ErrorMessages, errorResult.ErrorFixUrl);

                default:
                    // Any code that CanMap rejects throws here.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
