/*
 * Supplies an API key Guid, plus an obsolete flag telling whether to use it.
 */
using System;

namespace KE.API.ApiKeyProviders
{
    public interface IApiKeyProvider
    {
        [Obsolete("petrov думает как это делать лучше. Все вопросы к нему :)")]
        bool UseApiKey { get; }
        Guid GetApiKey();
    }
}
