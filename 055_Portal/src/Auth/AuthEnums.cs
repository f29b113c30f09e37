namespace Portal.Auth
{
    /// <summary>
    /// Error code of a failed sign-in by certificate (the auth service's v5 codes, as part 096 reads them
    /// in KE.API.Auth.Sid.AuthByCertError).
    /// </summary>
    public enum AuthByCertError
    {
        UnknownError = 0,
        CertRegisterFail = 201,
        CertNotValid = 202,
        CertUnreadable = 203,
        ConflictUserFromSession = 204,
        OrganizationIsLiquidated = 205,
        ServiceUnavailable = 503,
    }

    /// <summary>
    /// A link of an auth v5 answer: Rel names its purpose, Href is its address (as KE.API.Auth.Sid.LinkV5 of part 096).
    /// </summary>
    public class LinksV5
    {
        public string Rel;
        public string Href;
    }

    /// <summary>
    /// Strength of a password; Error stands for a check that failed.
    /// </summary>
    public enum PasswordStrengthLevel
    {
        Error
    }

    /// <summary>
    /// How a phone number is confirmed.
    /// </summary>
    public enum PhoneConfirmationType
    {
        Sms,
        FlashCall
    }

    /// <summary>
    /// Ways a session was authenticated; no caller names a value.
    /// </summary>
    public enum AuthModes
    {
    }

    /// <summary>
    /// State of a push sign-in; no caller names a value.
    /// </summary>
    public enum PushAuthStatus
    {
    }
}
