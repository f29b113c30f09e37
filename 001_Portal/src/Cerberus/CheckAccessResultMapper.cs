/*
 * Turns a check-access HTTP response into a CheckAccessResult. CanMap accepts 200, 401 and 403,
 * and Map reads a different body type for success than for the two error codes.
 */
using System;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Cerberus
{
    internal class CheckAccessResultMapper : IResponseMapper<CheckAccessResult>
    {
        public static readonly CheckAccessResultMapper Instance = new CheckAccessResultMapper();
        
        public bool CanMap(Response response)
        {
            return response.Code == ResponseCode.Ok || response.Code == ResponseCode.Unauthorized ||
                   response.Code == ResponseCode.Forbidden;
        }

        public CheckAccessResult Map(Response response)
        {
            switch (response.Code)
            {
                case ResponseCode.Ok:
                    // A 200 response carries the access decision, which is deserialized from the
                    // content and wrapped with the numeric code.
                    var result = JsonSerializer.Instance.Deserialize<CheckAccessResponse>(response.Content.ToMemoryStream());
                    return CheckAccessResult.CreateSuccessful((int)response.Code, result);

                case ResponseCode.Unauthorized:
                case ResponseCode.Forbidden:
                    var errorResult = JsonSerializer.Instance.Deserialize<CheckAccessErrorResponse>(response.Content.ToMemoryStream());
                    return CheckAccessResult.CreateServiceError((int)response.Code, errorResult.ErrorStatus, errorResult.ErrorMessages, errorResult.ErrorFixUrl);

                default:
                    // Any code outside the three accepted by CanMap throws here, so CanMap has to
                    // be checked before Map.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
