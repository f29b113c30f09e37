/*
 * Test key provider that always reports an API key in use and returns either a caller-supplied
 * Guid or a fixed default constant.
 */
using System;

namespace KE.API.ApiKeyProviders
{
    public class TestApiKeyProvider : IApiKeyProvider
    {
        private readonly Guid apiKey;
        
        public TestApiKeyProvider()
            : this(new Guid("00000000-0000-0000-0000-000000000002"))
        {
            
        }

        public TestApiKeyProvider(Guid apiKey)
        {
            this.apiKey = apiKey;
        }

        public bool UseApiKey => true;

        public Guid GetApiKey() => apiKey;
    }
}
