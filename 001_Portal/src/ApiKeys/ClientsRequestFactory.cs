/*
 * Builds requests for managing API key clients. Each method targets either the clients collection
 * or a per-client route built from a Guid by ApiKeysPaths, then sets the request model as the body
 * or maps its fields to query parameters. Patch of the client, its claims, attributes, OIDC
 * settings and OIDC scopes, and also delete, archive and restore, take the client id from the
 * request model, so that id has to be filled in before the call.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;

namespace Portal.ApiKeys;

internal class ClientsRequestFactory
{
    private readonly RequestBuilderFactory builderFactory;

    public ClientsRequestFactory(RequestBuilderFactory builderFactory)
    {
        this.builderFactory = builderFactory;
    }
    
    public ClientsRequestFactory(IAuthenticationProvider authProvider) : this(new RequestBuilderFactory(authProvider))
    {
    }

    public Request CreateRequest(CreateClientRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.Clients)
            .SetBody(request)
            .Build();
    }

    public Request PatchRequest(PatchClientRequest request)
    {
        // The Guid is formatted in its default hyphenated form, giving apikeys/v3.0/clients/{id};
        // the sub-resource routes such as /claims or /oidc/settings append to that same prefix.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "PATCH", ApiKeysPaths.Client(request.Id))
            .SetBody(request)
            .Build();
    }
    
    public Request PatchClaimsRequest(PatchClientClaimsRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "PATCH", ApiKeysPaths.ClientClaims(request.Id))
            .SetBody(request)
            .Build();
    }
    
    public Request PatchAttributesRequest(PatchClientAttributesRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "PATCH", ApiKeysPaths.ClientAttributes(request.Id))
            .SetBody(request)
            .Build();
    }
    
    public Request PatchOidcSettingsRequest(PatchClientOidcSettingsRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "PATCH", ApiKeysPaths.ClientOidcSettings(request.Id))
            .SetBody(request)
            .Build();
    }

    public Request PatchOidcScopesRequest(PatchClientOidcScopesRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "PATCH", ApiKeysPaths.ClientOidcScopes(request.Id))
            .SetBody(request)
            .Build();
    }

    public Request GetRequest(Guid clientId)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "GET", ApiKeysPaths.Client(clientId))
            .Build();
    }

    public Request DeleteRequest(DeleteClientRequest request)
    {
        // Delete sends no body and uses only the id from the request, whereas archive and restore
        // below also serialize the request as the body.
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "DELETE", ApiKeysPaths.Client(request.Id))
            .Build();
    }

    public Request ArchiveRequest(ArchiveClientRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.ArchiveClient(request.Id))
            .SetBody(request)
            .Build();
    }

    public Request RestoreRequest(RestoreClientRequest request)
    {
        return builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.RestoreClient(request.Id))
            .SetBody(request)
            .Build();
    }

    public Request SearchRequest(SearchClientsRequest request)
    {
        // Parameter keys come from the ApiKeysPaths constants; Archived, Name, Oidc, Skip and Take
        // go in as single values, and Skip and Take select the page of results.
        var builder = builderFactory.CreateRequestBuilderWithoutSessionId(method: "GET",  ApiKeysPaths.Clients)
            .AppendToQuery(ApiKeysPaths.ArchivedParameter, request.Archived)
            .AppendToQuery(ApiKeysPaths.NameParameter, request.Name)
            .AppendToQueryMany(ApiKeysPaths.PackageParameter, request.Packages)
            .AppendToQueryMany(ApiKeysPaths.ClaimParameter, request.Claims)
            .AppendToQueryMany(ApiKeysPaths.IdParameter, request.Ids)
            .AppendToQueryMany(ApiKeysPaths.ApiScopeParameter, request.ApiScopes)
            .AppendToQuery(ApiKeysPaths.OidcParameter, request.Oidc)
            .AppendToQuery(ApiKeysPaths.SkipParameter, request.Skip)
            .AppendToQuery(ApiKeysPaths.TakeParameter, request.Take);

        // The attributes filter is flattened by its ToString and appended only when present, so a
        // null filter adds no attributesFilter key at all.
        if (request.AttributesFilter is not null)
        {
            builder.AppendToQuery(ApiKeysPaths.AttributesFilterParameter, request.AttributesFilter.ToString());
        }
        
        return builder
            .Build();
    }
    
    /// <summary>
    /// Search by key is a POST to clients/search-by-key with the request in the body, so the key
    /// never appears in the query string.
    /// </summary>
    public Request SearchRequest(SearchClientsByApiKeyRequest request) =>
        builderFactory.CreateRequestBuilderWithoutSessionId(method: "POST", ApiKeysPaths.ClientsByKey)
            .SetBody(request)
            .Build();
}
