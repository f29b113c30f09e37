/*
 * Reports that no API key is used, and GetApiKey returns Guid.Empty.
 */
using System;
using KE.API.ApiKeyProviders;

namespace KE.API.ApiKeyProviders
{
    public class StubApiKeyProvider : IStubApiKeyProvider
    {
        public bool UseApiKey => false;
        public Guid GetApiKey() => Guid.Empty;
    }
}
