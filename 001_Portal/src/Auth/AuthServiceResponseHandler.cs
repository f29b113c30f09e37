/*
 * Turns an HTTP response into a typed OperationResult. A mapper that accepts the response wins
 * outright. Otherwise a non-empty body is tried against three error shapes in a fixed order. Each
 * attempt deserializes from a fresh stream over the content, and the first shape that passes its
 * check decides the result. A response no step matches becomes an unknown error carrying the
 * status code.
 */
using System;
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel;

namespace Portal.Auth
{
    internal class AuthServiceResponseHandler : IServiceResponseHandler
    {
        public TResult CreateResult<TResult>(
            Vostok.Clusterclient.Core.Model.Response response,
            IResultFactory<TResult> resultFactory,
            IResponseMapper<TResult> mapper)
            where TResult : OperationResult
        {
            // When the mapper accepts, the body is never inspected here, whether the response is a
            // success or a failure.
            if (mapper.CanMap(response))
                return mapper.Map(response);

            // An empty body skips every error shape and falls to the final generic error.
            if (response.Content.Length > 0)
            {
                // This shape counts only when ErrorMessage is non-empty; otherwise the next shape
                // gets a try.
                if (JsonSerializer.Instance.TryDeserialize(response.Content.ToMemoryStream(),
                        out AuthErrorResponse errorResponse) && !string.IsNullOrEmpty(errorResponse.ErrorMessage))
                {
                    // Enum.TryParse is case-sensitive here and also accepts numeric strings, so
                    // "42" parses even if no ErrorStatus member has that value. A non-matching
                    // name becomes UnknownError.
                    if (!Enum.TryParse(errorResponse.Code, out ErrorStatus errorStatus))
                        errorStatus = ErrorStatus.UnknownError;

                    return resultFactory.CreateServiceError((int) response.Code, errorStatus,
                        new List<string>() {errorResponse.ErrorMessage});
                }

                // Here the status is taken straight from the body, with no parsing. The shape is
                // accepted only when ErrorMessages is non-null.
                if (JsonSerializer.Instance.TryDeserialize(response.Content.ToMemoryStream(),
                        out ErrorResponse lkErrorResponse) && lkErrorResponse.ErrorMessages != null)
                {
                    return resultFactory.CreateServiceError((int) response.Code, lkErrorResponse.ErrorStatus,
                        lkErrorResponse.ErrorMessages);
                }

                // There is no field check on this last shape, so any body the serializer reads as
                // this type becomes a service error. A null Code fails TryParse and becomes
                // UnknownError, and a null Message gives an empty list.
                if (JsonSerializer.Instance.TryDeserialize(response.Content.ToMemoryStream(),
                        out AuthErrorResponse2 errorResponse2))
                {
                    if (!Enum.TryParse(errorResponse2.Code, out ErrorStatus errorStatus))
                        errorStatus = ErrorStatus.UnknownError;

                    return resultFactory.CreateServiceError((int) response.Code, errorStatus,
                        errorResponse2.Message == null
                            ? new List<string>()
                            : new List<string> {errorResponse2.Message});
                }
            }

            return resultFactory.CreateError(OperationStatus.UnknownError, (int) response.Code);
        }

        /// <summary>
        /// The first shape carries its text in ErrorMessage, and the third shape, below, carries it
        /// in Message.
        /// </summary>
        private class AuthErrorResponse
        {
            public string Code { get; set; }

            public string ErrorMessage { get; set; }
        }

        private class AuthErrorResponse2
        {
            public string Code { get; set; }

            public string Message { get; set; }
        }
    }
}
