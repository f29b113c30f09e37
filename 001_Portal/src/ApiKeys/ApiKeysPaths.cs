using System;

namespace Portal.ApiKeys;

/// <summary>
/// Маршруты, используемые сервисом API ключей
/// </summary>
internal static class ApiKeysPaths
{
    /// <summary>
    /// Every route built from these parts is relative, for example "apikeys/v3.0/keys". The
    /// trailing slashes on BasePath and ApiVersion are what join them.
    /// </summary>
    private const string BasePath = "apikeys/";
    private const string ApiVersion = "v3.0/";

    private const string KeysResource = "keys";
    private const string ClientsResource = "clients";
    private const string ClaimsResource = "claims";
    private const string ScopesResource = "scopes";
    private const string AttributesResource = "attributes";

    /// <summary>
    /// Параметр, определяющий отображение архивированных объектов в поиске
    /// </summary>
    public const string ArchivedParameter = "archived";
    /// <summary>
    /// Параметр поиска по имени клиента
    /// </summary>
    public const string NameParameter = "name";
    /// <summary>
    /// Параметр поиска по пакету
    /// </summary>
    public const string PackageParameter = "package";
    /// <summary>
    /// Параметр фильтрации по статусу ключа
    /// </summary>
    public const string StatusParameter = "status";
    /// <summary>
    /// Параметр фильтрации по клэйму
    /// </summary>
    public const string ClaimParameter = "claim";
    /// <summary>
    /// Параметр фильтрации по аттрибуту
    /// </summary>
    public const string AttributeParameter = "attribute";
    /// <summary>
    /// Параметр поиска по идентификатору клиента
    /// </summary>
    public const string IdParameter = "id";
    /// <summary>
    /// Параметр поиска по ApiScope
    /// </summary>
    public const string ApiScopeParameter = "apiScope";
    /// <summary>
    /// Параметр определяющий наличие настроек OpenID Connect
    /// </summary>
    public const string OidcParameter = "oidc";
    /// <summary>
    /// Параметр поиска по аттрибуту
    /// </summary>
    public const string AttributesFilterParameter = "attributesFilter";
    /// <summary>
    /// Индекс элемента, с которого начинать выгрузку результатов
    /// </summary>
    public const string SkipParameter = "skip";
    /// <summary>
    /// Количество возвращаемых элементов из результатов поиска
    /// </summary>
    public const string TakeParameter = "take";

    /// <summary>
    /// These collection routes do not end with a slash, so helper methods add "/" before the
    /// sub-resource.
    /// </summary>
    public const string Keys = $"{BasePath}{ApiVersion}{KeysResource}";
    public const string Clients = $"{BasePath}{ApiVersion}{ClientsResource}";
    public const string Claims = $"{BasePath}{ApiVersion}{ClaimsResource}";
    public const string Scopes = $"{BasePath}{ApiVersion}{ScopesResource}";

    /// <summary>
    /// The resolve endpoints sit beside the resources at the version level, not under "keys".
    /// </summary>
    public const string ResolveKey = $"{BasePath}{ApiVersion}resolve-key";
    public const string ResolveClient = $"{BasePath}{ApiVersion}resolve-client";
    
    public const string SingleKey = $"{Keys}/key";
    public const string RevokeKey = $"{Keys}/revoke";
    public const string ClientsByKey = $"{Clients}/search-by-key";
    public const string ScopesBatch = $"{Scopes}/get-batch";

    /// <summary>
    /// This legacy search route skips ApiVersion and hardcodes v1.4: "apikeys/v1.4/keys".
    /// </summary>
    public const string SearchV1 = $"{BasePath}v1.4/{KeysResource}";

    /// <summary>
    /// Метод для формирования пути с идентификатором скоупа
    /// </summary>
    /// <param name="scope">Идентификатор скоупа</param>
    /// <returns>Путь</returns>
    public static string Scope(string scope) => $"{Scopes}/{Uri.EscapeDataString(scope)}";
    
    /// <summary>
    /// Метод для формирования пути с идентификатором Claim
    /// </summary>
    /// <param name="claim">Идентификатор Claim</param>
    /// <returns>Путь</returns>
    public static string Claim(string claim) => $"{Claims}/{Uri.EscapeDataString(claim)}";
    
    /// <summary>
    /// Метод для формирования пути с идентификатором клиента
    /// </summary>
    /// <param name="clientId">Идентификатор клиента</param>
    /// <returns>Путь</returns>
    public static string Client(Guid clientId) =>
        $"{Clients}/{clientId}";
    
    /// <summary>
    /// Gives, for example, "apikeys/v3.0/clients/{guid}/claims". Guid formatting uses the default
    /// "D" form, which needs no escaping.
    /// </summary>
    public static string ClientClaims(Guid clientId) =>
        $"{Client(clientId)}/claims";

    public static string ClientAttributes(Guid clientId) =>
        $"{Client(clientId)}/attributes";
    
    public static string ClientOidcSettings(Guid clientId)
        => $"{Client(clientId)}/oidc/settings";

    public static string ClientOidcScopes(Guid clientId)
        => $"{Client(clientId)}/oidc/scopes";
    
    public static string ArchiveClient(Guid clientId) => $"{Client(clientId)}/archive";

    public static string RestoreClient(Guid clientId) => $"{Client(clientId)}/restore";
}
