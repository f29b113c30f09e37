// Stand-in for Vostok.ClusterClient.Core (not served by any registry): response codes of the cluster client.
namespace Vostok.Clusterclient.Core.Model;

public enum ResponseCode
{
    Unknown = 0,
    Continue = 100,
    SwitchingProtocols = 101,
    Ok = 200,
    OK = 200,
    Created = 201,
    Accepted = 202,
    NonAuthoritativeInformation = 203,
    NoContent = 204,
    ResetContent = 205,
    PartialContent = 206,
    MultipleChoices = 300,
    MovedPermanently = 301,
    Found = 302,
    SeeOther = 303,
    NotModified = 304,
    UseProxy = 305,
    TemporaryRedirect = 307,
    BadRequest = 400,
    Unauthorized = 401,
    PaymentRequired = 402,
    Forbidden = 403,
    NotFound = 404,
    MethodNotAllowed = 405,
    NotAcceptable = 406,
    ProxyAuthenticationRequired = 407,
    RequestTimeout = 408,
    Conflict = 409,
    Gone = 410,
    LengthRequired = 411,
    PreconditionFailed = 412,
    RequestEntityTooLarge = 413,
    RequestUriTooLong = 414,
    UnsupportedMediaType = 415,
    RequestedRangeNotSatisfiable = 416,
    ExpectationFailed = 417,
    UnprocessableEntity = 422,
    Locked = 423,
    TooManyRequests = 429,
    InternalServerError = 500,
    NotImplemented = 501,
    BadGateway = 502,
    ServiceUnavailable = 503,
    GatewayTimeout = 504,
    HttpVersionNotSupported = 505,
    InsufficientStorage = 507,

    // Codes the client itself gives when no answer came from the replica (590-599).
    UnknownFailure = 590,
    SendFailure = 591,
    ReceiveFailure = 592,
    ConnectFailure = 593,
    Canceled = 598,
}

public static class ResponseCodeExtensions
{
    public static bool IsSuccessful(this ResponseCode code) => (int)code >= 200 && (int)code < 300;
    public static bool IsClientError(this ResponseCode code) => (int)code >= 400 && (int)code < 500;
    public static bool IsServerError(this ResponseCode code) => (int)code >= 500 && (int)code < 600;
    public static bool IsNetworkError(this ResponseCode code) => (int)code >= 590 && (int)code < 600;
}
