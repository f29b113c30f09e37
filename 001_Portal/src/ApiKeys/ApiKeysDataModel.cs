// Request and response types of the API keys clients that no part holds; written from the
// clients' calls (only the members they read or set).
using System;
using System.Collections.Generic;
using Kontur.Rest.Filter;

namespace Portal.ApiKeys
{
    /// <summary>
    /// The client a key belongs to.
    /// </summary>
    public class ClientInfo
    {
    }

    /// <summary>
    /// The key value is a Guid supplied by the caller, not generated here; it is sent through
    /// IMasterApiKeyClient.CreateAsync together with the service name and claims.
    /// </summary>
    public class CreateApiKeyRequest
    {
        public Guid ApiKey { get; set; }

        public string ServiceName { get; set; }

        public string[] Claims { get; set; }
    }

    /// <summary>
    /// Returned by the Guid overload of IMasterApiKeyClient.ResolveApiKeyAsync; it carries the same
    /// service name and claims as CreateApiKeyRequest, without the key.
    /// </summary>
    public class ResolveApiKeyResponse
    {
        public string ServiceName { get; set; }

        public string[] Claims { get; set; }
    }

    /// <summary>
    /// A resolved key: its state, the client that owns it, and the claims and attributes asked for.
    /// </summary>
    public class ResolvedApiKey
    {
        public ApiKeyStatus Status { get; set; }

        public Guid ClientId { get; set; }

        public string ClientName { get; set; }

        /// <summary>
        /// Held as a set, so a claim listed twice is kept once.
        /// </summary>
        public HashSet<string> Claims { get; set; }

        public Dictionary<string, string> Attributes { get; set; }
    }

    /// <summary>
    /// Carries the same members as ResolvedApiKey plus the key itself; the ResolveKeyRequest
    /// overload of ResolveApiKeyAsync returns this type, and the ResolveKeyRequestV2 overload
    /// returns ResolvedApiKey.
    /// </summary>
    public class ResolvedApiKeyDto
    {
        public Guid ApiKey { get; set; }

        public ApiKeyStatus Status { get; set; }

        public Guid ClientId { get; set; }

        public string ClientName { get; set; }

        public HashSet<string> Claims { get; set; }

        public Dictionary<string, string> Attributes { get; set; }
    }

    /// <summary>
    /// Finds a client by id or by name.
    /// </summary>
    public class ResolveClientRequest
    {
        /// <summary>
        /// Both members are optional: Id is a nullable Guid and Name a reference, so either may be
        /// left unset.
        /// </summary>
        public Guid? Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Sent by IMasterApiKeyClient.SearchAsync, which answers with SearchApiKeyResponse.
    /// </summary>
    public class SearchApiKeyRequest
    {
        public IFilter Filter { get; set; }
    }

    public class SearchApiKeyResponse
    {
    }

    /// <summary>
    /// Every member is nullable or a reference, so any criterion, including the Skip and Take
    /// counts, may be left out.
    /// </summary>
    public class SearchClientsRequest
    {
        public bool? Archived { get; set; }

        public string Name { get; set; }

        public string[] Packages { get; set; }

        public string[] Claims { get; set; }

        public Guid[] Ids { get; set; }

        public string[] ApiScopes { get; set; }

        public bool? Oidc { get; set; }

        public int? Skip { get; set; }

        public int? Take { get; set; }

        /// <summary>
        /// Uses the same IFilter type as SearchApiKeyRequest.Filter.
        /// </summary>
        public IFilter AttributesFilter { get; set; }
    }

    public class SearchClientsByApiKeyRequest
    {
    }

    /// <summary>
    /// This request and the four after it carry only the Guid Id of the client that the matching
    /// IClientsClient patch or restore call targets.
    /// </summary>
    public class PatchClientRequest
    {
        public Guid Id { get; set; }
    }

    public class PatchClientClaimsRequest
    {
        public Guid Id { get; set; }
    }

    public class PatchClientAttributesRequest
    {
        public Guid Id { get; set; }
    }

    public class PatchClientOidcSettingsRequest
    {
        public Guid Id { get; set; }
    }

    public class PatchClientOidcScopesRequest
    {
        public Guid Id { get; set; }
    }

    public class RestoreClientRequest
    {
        public Guid Id { get; set; }
    }

    public class CreateScopeRequest
    {
    }

    /// <summary>
    /// Scope requests are keyed by a string Name, whereas client requests are keyed by a Guid Id.
    /// </summary>
    public class GetScopeRequest
    {
        public string Name { get; set; }
    }

    public class PatchScopeRequest
    {
        public string Name { get; set; }
    }

    public class DeleteScopeRequest
    {
        public string Name { get; set; }
    }

    public class GetScopeBatchRequest
    {
    }

    /// <summary>
    /// Selects scopes by a list of names and is answered with a SearchResponse of ScopeDto, the
    /// same result type as GetScopeBatchRequest.
    /// </summary>
    public class SearchScopesRequest
    {
        public string[] Names { get; set; }
    }
}

namespace Portal.ApiKeys.Responses
{
    /// <summary>
    /// The types in this namespace are payloads of the management clients, mostly wrapped in
    /// SearchResponse by their search calls.
    /// </summary>
    public class ApiKeyDto
    {
    }

    public class ClaimDto
    {
    }

    public class ClientDto
    {
    }

    public class ScopeDto
    {
    }

    public class CreatedApiKeyResponse
    {
    }

    public class CreatedClientResponse
    {
    }

    /// <summary>
    /// The generic search result returned with ApiKeyDto, ClaimDto, ClientDto or ScopeDto by the
    /// search and batch calls of the four management clients.
    /// </summary>
    public class SearchResponse<T>
    {
    }
}
