/*
 * Turns auth-by-certificate HTTP responses into AuthByCertResult values. CanMap accepts OK plus
 * five error codes. Map deserializes either the success body or the error body. It then chooses
 * the kind of result from both the HTTP code and the code inside the body.
 */
using System;
using System.Collections.Generic;
using Vostok.Clusterclient.Core.Model;
using Portal.Auth;
using Portal.ClientEx.Auth.Results;
using Portal.Common;

// ReSharper disable CheckNamespace

namespace Portal.Requisites
{
    internal class AuthByCertResponseMapper : IResponseMapper<AuthByCertResult>
    {
        public static AuthByCertResponseMapper Instance = new AuthByCertResponseMapper();

        public bool CanMap(Response response)
        {
            return response.Code == ResponseCode.Ok ||
                   response.Code == ResponseCode.Forbidden ||
                   response.Code == ResponseCode.NotFound ||
                   response.Code == ResponseCode.BadRequest ||
                   response.Code == ResponseCode.ServiceUnavailable ||
                   response.Code == ResponseCode.NotAcceptable;
        }

        public AuthByCertResult Map(Response response)
        {
            if (response.Code == ResponseCode.Ok)
            {
                var authResponse = JsonSerializer.Instance.Deserialize<AuthByCertResponse>(response.Content.ToString());
                return AuthByCertResult.CreateSuccessful(authResponse);
            }

            // Every non-OK reply is parsed as the error body in JSON; an empty body falls back to a
            // default error body.
            var errorAuthResponse =
                (response.HasContent
                    ? JsonSerializer.Instance.Deserialize<AuthByCertErrorResponse>(response.Content.ToString())
                    : null) ?? new AuthByCertErrorResponse();

            // The error message becomes a one-item list, or an empty list when the body has none.
            List<string> messages = errorAuthResponse.Message == null ? new List<string>() : new List<string>
            {
                errorAuthResponse.Message
            };

            // A 403 reply whose body also says 403 is reported as an untrusted certificate,
            // carrying the trusted thumbprints and the chain status from the body.
            if (response.Code == ResponseCode.Forbidden && (int)errorAuthResponse.Code == 403)
                return AuthByCertResult.CreateUntrustedCert(new AuthByCertResponse
                    {
                        TrustedThumbprints = errorAuthResponse.TrustedThumbprints,
                    }, ErrorStatus.AuthCertUntrustedOld,
                    messages, errorAuthResponse.AggregateChainStatus );

            // In the same way, a 400 reply whose body code is 400 becomes a heuristic failure.
            if (response.Code == ResponseCode.BadRequest && (int)errorAuthResponse.Code == 400)
                return AuthByCertResult.CreateUntrustedHeuristic(new AuthByCertResponse
                    {
                        TrustedThumbprints = errorAuthResponse.TrustedThumbprints,
                    }, ErrorStatus.AuthCertHeuristicErrorOld,
                    messages, errorAuthResponse.AggregateChainStatus);

            // Any other reply parses the string form of the body code as an ErrorStatus and falls
            // back to Unknown when that fails; a body code of 404 always becomes AuthCertNotFound.
            var errorStatus = Enum.TryParse(errorAuthResponse.Code.ToString(), out ErrorStatus parsedResult) ? parsedResult : ErrorStatus.Unknown;
            if ((int)errorAuthResponse.Code == 404) errorStatus = ErrorStatus.AuthCertNotFound;
            
            // The HTTP status code, not the body code, is passed as the numeric code.
            return AuthByCertResult.CreateServiceError((int)response.Code,
                errorStatus,
                messages,
                errorAuthResponse.AggregateChainStatus);
        }
    }
}
