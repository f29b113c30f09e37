/*
 * Maps a register-by-certificate response to a RegisterByCertResult. CanMap accepts OK, Forbidden,
 * BadRequest and ServiceUnavailable. Map deserializes a RegisterByCertResponse for OK and builds a
 * service error for the other three codes.
 */
using System.Collections.Generic;
using Portal.Auth;
using Portal.ClientEx.Auth.Results;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ClientEx.Auth.Mappers
{
    internal class RegisterByCertResponseMapper : IResponseMapper<RegisterByCertResult>
    {
        public static RegisterByCertResponseMapper Instance = new RegisterByCertResponseMapper();

        public bool CanMap(Response response)
        {
            return response.Code == ResponseCode.OK ||
                   response.Code == ResponseCode.Forbidden ||
                   response.Code == ResponseCode.BadRequest ||
                   response.Code == ResponseCode.ServiceUnavailable;
        }

        public RegisterByCertResult Map(Response response)
        {
            if (response.Code == ResponseCode.OK)
                return RegisterByCertResult.CreateSuccessful(
                    JsonSerializer.Instance.Deserialize<RegisterByCertResponse>(response.Content.ToString()));

            // Every non-OK accepted code is parsed as the error body; an empty body falls back to
            // a default error body.
            var errorResponse =
                (response.HasContent
                    ? JsonSerializer.Instance.Deserialize<RegisterByCertErrorResponse>(response.Content.ToString())
                    : null) ?? new RegisterByCertErrorResponse();
            // The HTTP code becomes the result's status code, a null message list becomes empty,
            // and the chain status from the error body is carried over. The response argument is
            // null, so no RegisterByCertResponse is attached.
            return RegisterByCertResult.CreateError(null, (int)response.Code,
                errorResponse.ErrorStatus, errorResponse.ErrorMessages ?? new List<string>(),
                errorResponse.AggregateChainStatus);
        }
    }
}
