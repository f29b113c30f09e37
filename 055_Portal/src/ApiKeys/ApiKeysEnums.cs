namespace Portal.ApiKeys
{
    /// <summary>
    /// How a key is named in a request: by its plain value or by its hash.
    /// </summary>
    public enum KeyIdentityType
    {
        Plain,
        Hash
    }

    /// <summary>
    /// State of a key, sent as repeated "status" query parameters; no caller names a value.
    /// </summary>
    public enum ApiKeyStatus
    {
    }

    /// <summary>
    /// How the service stores a new key; no caller names a value.
    /// </summary>
    public enum ApiKeyStorageFormat
    {
    }

    /// <summary>
    /// Mode of an OpenID provider; no caller names a value.
    /// </summary>
    public enum ApiMode
    {
    }

    /// <summary>
    /// Names granted to and revoked from a client collection (claims, OIDC scopes).
    /// </summary>
    public interface ICollectionPatch
    {
        string[] Granted { get; }

        string[] Revoked { get; }
    }
}
