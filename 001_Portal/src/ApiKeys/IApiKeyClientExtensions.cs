using System;
using Portal.Common;

namespace Portal.ApiKeys;

/// <summary>
///     Клиент для взаимодействия со службой ключей доступа API.
/// </summary>
public static class IApiKeyClientExtensions
{
    /// <summary>
    ///     Создается кэширующая обертка вокруг <paramref name="apiKeyClient"/>.
    /// </summary>
    /// <param name="apiKeyClient">Оборачиваемый клиент.</param>
    /// <param name="expirationTimeout">Время актуальности данных в кэше.</param>
    /// <param name="aliveTimeout">
    ///     Время жизни данных в кэше, по истечении которого они будут удалены.
    ///     Позволяет предоставлять данные при проблемах при обращении к сервису с ключами.
    /// </param>
    /// <returns>Кэширующая обертка.</returns>
    public static CachedApiKeyClient WithCaching(
        this IApiKeyClient apiKeyClient,
        TimeSpan? expirationTimeout = null,
        TimeSpan? aliveTimeout = null) =>
        new(apiKeyClient, expirationTimeout, aliveTimeout);

    /// <summary>  
    /// Добавляет кэширование к клиенту API ключей с заданными настройками.  
    /// </summary>  
    /// <param name="apiKeyClient">Клиент API ключей, к которому добавляется кэширование.</param>  
    /// <param name="settings">Настройки кэширования, включая время истечения и аннулирования.</param>  
    /// <returns>Клиент API ключей с кэшированием.</returns> 
    public static CachedApiKeyClient WithCaching(this IApiKeyClient apiKeyClient, ApiKeyCacheSettings settings) => 
        new(apiKeyClient, settings.ExpirationTimeout, settings.AliveTimeout);
}
