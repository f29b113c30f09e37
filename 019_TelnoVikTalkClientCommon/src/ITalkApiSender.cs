/*
 * Declares the asynchronous calls for reaching the Talk API, each taking a client configuration
 * and a relative path and returning a task of a response wrapper, generic when a result type is
 * named. The two Send forms take an explicit HttpMethod, while the verb-named overloads take none
 * and each drop some of the Send options. Request bodies are constrained to reference types, so an
 * absent body is expressed as null. Headers and query parameters travel as name-value tuples and
 * path variables as a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.Client.Common.Entities;

namespace TelnoVik.Talk.Client.Common;

#pragma warning disable CA1054

/// <summary>
/// Paths are plain strings rather than Uri, which the CA1054 suppression above permits.
/// </summary>
public interface ITalkApiSender
{
    /// <summary>
    /// Most general form: request defaults to null, allowed because TRequest is a class. To add
    /// query parameters without filling every optional argument, pass queryParameters by name as an
    /// array; extra tuple arguments bind to it positionally only after every optional position has
    /// been given.
    /// </summary>
    Task<TalkApiResponse<TResponse>> Send<TRequest, TResponse>(
        ITalkApiClientConfiguration clientConfiguration,
        HttpMethod method,
        string path,
        TRequest? request = null,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        bool asStream = false,
        JsonSerializerOptions? requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
        where TRequest : class;

    /// <summary>
    /// Unlike Send, this form takes no pathVariables or timeout argument.
    /// </summary>
    Task<TalkApiResponse<TResponse>> SendWithoutExceptions<TRequest, TResponse>(
        ITalkApiClientConfiguration clientConfiguration,
        HttpMethod method,
        string path,
        TRequest? request = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        bool asStream = false,
        JsonSerializerOptions? requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
        where TRequest : class;

    /// <summary>
    /// Every parameter except queryParameters is required here; if these had defaults, a call
    /// giving only the leading arguments would match both SendWithoutExceptions overloads and be
    /// ambiguous. This is the only Send form that accepts a CancellationToken, and request is
    /// non-nullable in its signature, though null still compiles with a warning.
    /// </summary>
    Task<TalkApiResponse<TResponse>> SendWithoutExceptions<TRequest, TResponse>(
        ITalkApiClientConfiguration clientConfiguration,
        HttpMethod method,
        string path,
        TRequest request,
        (string header, string value)[]? headers,
        IPAddress? realIpAddress,
        bool? withRetries,
        bool asStream,
        JsonSerializerOptions? requestSerializerOptions,
        CancellationToken cancellationToken,
        params (string key, string value)[] queryParameters)
        where TRequest : class;

    /// <summary>
    /// Typed GET with no asStream flag, and its options parameter is named serializerOptions rather
    /// than requestSerializerOptions, which matters for named arguments.
    /// </summary>
    Task<TalkApiResponse<TResponse>> Get<TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions? serializerOptions = null,
        params (string key, string value)[] queryParameters);

    /// <summary>
    /// The only Get accepting asStream, so a streamed read goes through this overload and its
    /// non-generic result.
    /// </summary>
    Task<TalkApiResponse> Get(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        bool asStream = false,
        params (string key, string value)[] queryParameters);

    Task<TalkApiResponse<TResponse>> Post<TRequest, TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions? requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
        where TRequest : class;

    /// <summary>
    /// Post&lt;TRequest&gt; and Post&lt;TResponse&gt; both take one type argument;
    /// Post&lt;Foo&gt;(config, path, foo) binds here and sends foo as the body, while
    /// Post&lt;Foo&gt;(config, path) can only bind to Post&lt;TResponse&gt; and expects a Foo
    /// result.
    /// </summary>
    Task<TalkApiResponse> Post<TRequest>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        bool asStream = false,
        JsonSerializerOptions? requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
        where TRequest : class;

    /// <summary>
    /// Typed POST with no body argument; the third position is the path-variable dictionary
    /// instead.
    /// </summary>
    Task<TalkApiResponse<TResponse>> Post<TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions? requestSerializerOptions = null,
        params (string key, string value)[] queryParameters);

    /// <summary>
    /// Untyped POST with neither body nor result type.
    /// </summary>
    Task<TalkApiResponse> Post(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        bool asStream = false,
        JsonSerializerOptions? requestSerializerOptions = null,
        params (string key, string value)[] queryParameters);

    /// <summary>
    /// The first parameter is named clientConfiguration here and in Put&lt;TRequest&gt;, but config
    /// in Put&lt;TResponse&gt;, so named-argument calls must match each overload.
    /// </summary>
    Task<TalkApiResponse<TResponse>> Put<TRequest, TResponse>(
        ITalkApiClientConfiguration clientConfiguration,
        string path,
        TRequest request,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions? requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
        where TRequest : class;

    /// <summary>
    /// The Delete overloads taking a body, and the untyped Delete, accept neither query parameters
    /// nor serializer options.
    /// </summary>
    Task<TalkApiResponse<TResponse>> Delete<TRequest, TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null)
        where TRequest : class;

    /// <summary>
    /// Same single-type-argument split as Post: a third argument of the type argument's type
    /// selects this overload and becomes the body.
    /// </summary>
    Task<TalkApiResponse> Put<TRequest>(
        ITalkApiClientConfiguration clientConfiguration,
        string path,
        TRequest request,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions? requestSerializerOptions = null,
        params (string key, string value)[] queryParameters)
        where TRequest : class;

    /// <summary>
    /// Chosen when no body is passed, the type argument then naming the result.
    /// </summary>
    Task<TalkApiResponse<TResponse>> Put<TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions? requestSerializerOptions = null,
        params (string key, string value)[] queryParameters);

    /// <summary>
    /// Untyped DELETE with no body, no query parameters and no result type.
    /// </summary>
    Task<TalkApiResponse> Delete(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null);

    /// <summary>
    /// Delete&lt;TRequest&gt; and Delete&lt;TResponse&gt; follow the same third-argument rule as
    /// Post and Put.
    /// </summary>
    Task<TalkApiResponse> Delete<TRequest>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null)
        where TRequest : class;

    /// <summary>
    /// The only Delete form that takes queryParameters.
    /// </summary>
    Task<TalkApiResponse<TResponse>> Delete<TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        params (string key, string value)[] queryParameters);

    /// <summary>
    /// Both Patch overloads require a body and accept no query parameters or asStream flag.
    /// </summary>
    Task<TalkApiResponse> Patch<TRequest>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions? requestSerializerOptions = null)
        where TRequest : class;

    /// <summary>
    /// Typed PATCH with a body and a result type.
    /// </summary>
    Task<TalkApiResponse<TResponse>> Patch<TRequest, TResponse>(
        ITalkApiClientConfiguration config,
        string path,
        TRequest request,
        IDictionary<string, string>? pathVariables = null,
        (string header, string value)[]? headers = null,
        IPAddress? realIpAddress = null,
        bool? withRetries = null,
        TimeSpan? timeout = null,
        JsonSerializerOptions? requestSerializerOptions = null)
        where TRequest : class;
}
