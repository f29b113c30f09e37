using Portal.Common;

namespace Portal.ApiKeys;

/// <summary>
/// Only in-assembly code can wrap a master client this way.
/// </summary>
internal static class IMasterApiKeyClientExtensions
{
    /// <summary>  
    /// Кеширует клиент API ключей с дополнительными настройками  
    /// </summary>  
    /// <param name="apiKeyClient">Клиент API ключей для кеширования</param>  
    /// <param name="settings">Настройки кеширования клиента API ключей</param>  
    /// <returns>Возвращает обернутый кешированием клиент API ключей</returns> 
    public static CachedMasterApiKeyClient WithApiKeyClientCaching(this IMasterApiKeyClient apiKeyClient,
        ApiKeyCacheSettings settings) => new(apiKeyClient.WithCaching(settings.ExpirationTimeout, settings.AliveTimeout), apiKeyClient);
}
