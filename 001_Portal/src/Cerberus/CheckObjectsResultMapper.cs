/*
 * Converts a check-objects HTTP response into a CheckObjectsResult. A shared static instance is
 * exposed, CanMap admits 200, 401 and 403, and Map picks the body type by status code.
 */
using System;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Cerberus
{
    /// <summary>
    /// Представляет маппер, который позволяет развернуть результат запроса на проверку объектов к cerberus.
    /// </summary>
    public class CheckObjectsResultMapper : IResponseMapper<CheckObjectsResult>
    {
        /// <summary>
        /// Статический экземпляр маппера, который может быть поделен между всеми реализациями клиента cerberus.
        /// </summary>
        public static readonly CheckObjectsResultMapper Instance = new CheckObjectsResultMapper();

        /// <inheritdoc />
        public bool CanMap(Response response)
        {
            return response.Code == ResponseCode.Ok ||
                   response.Code == ResponseCode.Unauthorized ||
                   response.Code == ResponseCode.Forbidden;
        }

        /// <inheritdoc />
        public CheckObjectsResult Map(Response response)
        {
            switch (response.Code)
            {
                case ResponseCode.Ok:
                    var result = JsonSerializer.Instance.Deserialize<CheckObjectsResponseInternal>(response.Content.ToMemoryStream());
                    // Constraints from the body are passed next to the response itself, so the
                    // result carries them separately.
                    return CheckObjectsResult.CreateSuccessful((int)response.Code, result, result.Constraints);

                case ResponseCode.Unauthorized:
                case ResponseCode.Forbidden:
                    // For 401 and 403 the body is an error document. Its status, messages, fix URL
                    // and constraints go into a service-error result, so constraints are kept on a
                    // denial too.
                    var errorResult = JsonSerializer.Instance.Deserialize<CheckObjectsErrorResponse>(response.Content.ToMemoryStream());
                    return CheckObjectsResult.CreateServiceError((int)response.Code, errorResult.ErrorStatus, errorResult.ErrorMessages, errorResult.ErrorFixUrl, errorResult.Constraints);

                default:
                    // Any other code throws, so CanMap must be checked first.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
