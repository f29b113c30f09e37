/*
 * Turns Cerberus check responses into typed result objects, with one mapper per kind of check.
 * Each mapper accepts certain status codes through CanMap, and Map converts them. The success code
 * gives a successful result. For 401 and 403 the body is deserialized as an error response, and
 * its status, messages, fix URL and violations are passed on. Map is meant to run only after
 * CanMap returned true, and any other code throws ArgumentOutOfRangeException.
 */
using System;
using Portal.Common;
using Portal.Common.Cerberus;
using Portal.DataModel.CerberusV2;
using Vostok.Clusterclient.Core.Model;


namespace Portal.CerberusV2
{
    public class CheckConstraintsResultMapper : IResponseMapper<CheckConstraintsResult>
    {
        /// <summary>
        /// Holds no state, so one shared instance serves every caller.
        /// </summary>
        public static readonly CheckConstraintsResultMapper Instance = new CheckConstraintsResultMapper();

        /// <summary>
        /// Success here is 204 No Content rather than 200, so the successful path carries no body.
        /// </summary>
        public bool CanMap(Response response) =>
            response.Code == ResponseCode.NoContent || 
            response.Code == ResponseCode.Unauthorized || 
            response.Code == ResponseCode.Forbidden;

        public CheckConstraintsResult Map(Response response)
        {
            switch (response.Code)
            {
                case ResponseCode.NoContent:
                    // The body is not read; only the numeric status code goes into the result.
                    return CheckConstraintsResult.CreateSuccessful((int)response.Code);

                case ResponseCode.Unauthorized:
                case ResponseCode.Forbidden:
                    // Constraint errors are read with the same CheckObjectsErrorResponse type that
                    // the objects mapper uses.
                    var deserializeResult =
                        JsonSerializer.Instance.Deserialize<CheckObjectsErrorResponse>(response.Content.ToMemoryStream());
                    return CheckConstraintsResult.CreateServiceError((int)response.Code, deserializeResult.ErrorStatus,
                        deserializeResult.ErrorMessages, deserializeResult.ErrorFixUrl, deserializeResult.Violations);

                default:
                    // Reached only when Map is called with a code that CanMap rejects.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    internal class CheckObjectsResultMapper : IResponseMapper<CheckObjectsResult>
    {
        public static readonly CheckObjectsResultMapper Instance = new CheckObjectsResultMapper();

        /// <summary>
        /// Unlike the constraints mapper, success is 200 OK with a JSON body to read.
        /// </summary>
        public bool CanMap(Response response) =>
            response.Code == ResponseCode.OK || 
            response.Code == ResponseCode.Unauthorized || 
            response.Code == ResponseCode.Forbidden;

        public CheckObjectsResult Map(Response response)
        {
            switch (response.Code)
            {
                case ResponseCode.OK:
                    // The whole content is turned into a memory stream and deserialized into the
                    // response model kept in the result.
                    var result = JsonSerializer.Instance.Deserialize<CheckObjectsResponse>(response.Content.ToMemoryStream());
                    return CheckObjectsResult.CreateSuccessful((int)response.Code, result);

                case ResponseCode.Unauthorized:
                case ResponseCode.Forbidden:
                    var deserializeResult =
                        JsonSerializer.Instance.Deserialize<CheckObjectsErrorResponse>(response.Content.ToMemoryStream());
                    return CheckObjectsResult.CreateServiceError((int)response.Code, deserializeResult.ErrorStatus,
                        deserializeResult.ErrorMessages, deserializeResult.ErrorFixUrl, deserializeResult.Violations);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    internal class CheckRolesResultMapper : IResponseMapper<CheckRolesResult>
    {
        public static readonly CheckRolesResultMapper Instance = new CheckRolesResultMapper();

        public bool CanMap(Response response) =>
            response.Code == ResponseCode.OK || 
            response.Code == ResponseCode.Unauthorized || 
            response.Code == ResponseCode.Forbidden;

        public CheckRolesResult Map(Response response)
        {
            switch (response.Code)
            {
                case ResponseCode.OK:
                    var result = JsonSerializer.Instance.Deserialize<CheckRolesResponse>(response.Content.ToMemoryStream());
                    return CheckRolesResult.CreateSuccessful((int)response.Code, result);

                case ResponseCode.Unauthorized:
                case ResponseCode.Forbidden:
                    // Roles errors use their own CheckRolesErrorResponse type, unlike the other
                    // two mappers.
                    var deserializeResult =
                        JsonSerializer.Instance.Deserialize<CheckRolesErrorResponse>(response.Content.ToMemoryStream());
                    return CheckRolesResult.CreateServiceError((int)response.Code, deserializeResult.ErrorStatus,
                        deserializeResult.ErrorMessages, deserializeResult.ErrorFixUrl, deserializeResult.Violations);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
