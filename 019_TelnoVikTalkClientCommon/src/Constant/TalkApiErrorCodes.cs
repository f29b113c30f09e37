/*
 * Collects error code strings as constants, each declared with nameof so its value is exactly its
 * own identifier, e.g. NoData holds "NoData".
 */
namespace TelnoVik.Talk.Client.Common.Constant;

public static class TalkApiErrorCodes
{
    /// <summary>
    /// Renaming a constant also changes its string value, and since these are const, assemblies
    /// compiled earlier keep the old text until they are rebuilt.
    /// </summary>
    public const string DeserializeJsonError = nameof(DeserializeJsonError);
    public const string NoData = nameof(NoData);
    public const string UnknownError = nameof(UnknownError);
    public const string ClientThrottlingError = nameof(ClientThrottlingError);
    public const string PhoneNumberNotFound = nameof(PhoneNumberNotFound);
    public const string SipServerNotFound = nameof(SipServerNotFound);
    public const string SipCallForbiddenForDomain = nameof(SipCallForbiddenForDomain);
    public const string SipCallRejected = nameof(SipCallRejected);
    public const string UnknownHost = nameof(UnknownHost);
    public const string ValidationError = nameof(ValidationError);
    public const string SipDomainOrApiKeyRequired = nameof(SipDomainOrApiKeyRequired);
}
