/*
 * Answers requests for /swagger/{documentName}/swagger.json with that document's OpenAPI 3.0 JSON.
 * The JSON is generated once through the Swagger provider and then kept in the in-memory cache
 * under a per-document key. Any other path, including other /swagger resources, goes on to the
 * next middleware unchanged.
 */
using System.Text.RegularExpressions;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OpenApi;

using TelnoVik.Talk.DistributedCache.Abstractions;

using Swashbuckle.AspNetCore.Swagger;

namespace TelnoVik.Talk.Common.Host;

public partial class SwaggerCacheMiddleware
{
    public SwaggerCacheMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    public async Task Invoke(HttpContext context)
    {
        if (!context.Request.Path.StartsWithSegments("/swagger"))
        {
            await _next.Invoke(context);
            return;
        }

        // Example: /swagger/v1/swagger.json gives documentName "v1" and cache key
        // "swagger_doc_v1", while /swagger/index.html fails the anchored pattern and is passed on.
        var match = SwaggerPathRegex().Match(context.Request.Path.Value!);
        if (!match.Success)
        {
            await _next.Invoke(context);
            return;
        }

        var documentName = match.Groups["documentName"].Value;
        var cache = context.RequestServices.GetRequiredService<ITalkInMemoryCache>();
        var cacheKey = $"swagger_doc_{documentName}";

        var cached = await cache.TryGet<string>(cacheKey);
        string swaggerJson;
        if (!cached.HasValue)
        {
            var swaggerProvider = context.RequestServices.GetRequiredService<ISwaggerProvider>();
            var swaggerDoc = swaggerProvider.GetSwagger(documentName);
            swaggerJson = await swaggerDoc.SerializeAsJsonAsync(OpenApiSpecVersion.OpenApi3_0);
            await cache.Set(cacheKey, swaggerJson);
        }
        else
        {
            swaggerJson = cached.Value!;
        }

        // The request ends here on both the hit and miss paths, and _next is not called.
        context.Response.ContentType = "application/json";
        await context.Response.WriteAsync(swaggerJson);
    }

    [GeneratedRegex(@"^\/swagger\/(?<documentName>[^\/]+)\/swagger\.json$", RegexOptions.Compiled)]
    private static partial Regex SwaggerPathRegex();

    private readonly RequestDelegate _next;
}
