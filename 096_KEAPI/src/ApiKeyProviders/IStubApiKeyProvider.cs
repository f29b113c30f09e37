namespace KE.API.ApiKeyProviders
{
    /// <summary>
    /// A key provider that sends no API key (StubApiKeyProvider).
    /// </summary>
    public interface IStubApiKeyProvider : IApiKeyProvider
    {
    }
}
