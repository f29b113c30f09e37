/*
 * Supplies a fixed, hard-coded API key and reports that requests should carry an API key.
 */
using System;

namespace KE.API.ApiKeyProviders
{
    public class ExternApiKeyProvider : IApiKeyProvider
    {
        public bool UseApiKey => true;

        public Guid GetApiKey()
        {
            return new Guid("00000000-0000-0000-0000-000000000001");
        }
    }
}
