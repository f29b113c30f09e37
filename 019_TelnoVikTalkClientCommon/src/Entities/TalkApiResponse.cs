/*
 * Result of one Talk API call: status, optional error and either a deserialized body or a raw
 * stream. Callers turn a failed result into an exception by calling EnsureSuccessful, or
 * EnsureResponse on the generic form, which first runs EnsureSuccessful and then checks that some
 * data came back. ResponseStream is excluded from JSON serialization.
 */
using System.Net;
using System.Text.Json.Serialization;

using TelnoVik.Talk.Client.Common.Exceptions;

namespace TelnoVik.Talk.Client.Common.Entities;

public class TalkApiResponse
{
    public string RequestRef { get; set; } = null!;
    public HttpStatusCode StatusCode { get; set; }
    public string? StatusMessage { get; set; }
    public bool IsSuccessful { get; set; }
    public TalkApiError? Error { get; set; }
    [JsonIgnore]
    public Stream? ResponseStream { get; set; }

    /// <summary>
    /// Returns only when IsSuccessful is true and Error is null, so a success flag with an Error
    /// attached still throws. With forwardBusinessErrors, 400, 401, 403, 404 and 409 map to
    /// specific exceptions, while 402 and every other code fall through to TalkApiException. For
    /// example, a 404 throws TalkApiNotFoundException when forwarding and TalkApiException when
    /// not.
    /// </summary>
    public void EnsureSuccessful(string action, bool forwardBusinessErrors = false)
    {
        if (IsSuccessful && Error == null)
            return;
        if (forwardBusinessErrors)
        {
            switch (StatusCode)
            {
            case HttpStatusCode.PaymentRequired:
                break;
            case HttpStatusCode.Forbidden:
                throw new TalkApiForbiddenAccessException(action, RequestRef, StatusCode, StatusMessage, Error);
            case HttpStatusCode.NotFound:
                throw new TalkApiNotFoundException(action, RequestRef, StatusCode, StatusMessage, Error);
            case HttpStatusCode.BadRequest:
                throw new TalkApiBadRequestException(action, RequestRef, StatusCode, StatusMessage, Error);
            case HttpStatusCode.Conflict:
                throw new TalkApiEntityAlreadyExistsException(action, RequestRef, StatusCode, StatusMessage, Error);
            case HttpStatusCode.Unauthorized:
                throw new TalkApiUnauthenticatedAccessException(action, RequestRef, StatusCode, StatusMessage, Error);
            }
        }

        throw new TalkApiException(action, RequestRef, StatusCode, StatusMessage, Error);
    }
}

public class TalkApiResponse<TResponse> : TalkApiResponse
{
    public TResponse? Response { get; set; }
    
    /// <summary>
    /// Throws NoData only when both Response and ResponseStream are null. If a stream is present,
    /// this returns a null Response without error, and the caller must read ResponseStream instead.
    /// </summary>
    public TResponse? EnsureResponse(string action, bool forwardBusinessErrors = false)
    {
        EnsureSuccessful(action, forwardBusinessErrors);
        if (Response == null && ResponseStream == null)
            throw new TalkApiException(action, RequestRef, StatusCode, StatusMessage, TalkApiError.NoData);
        return Response;
    }
}
