/*
 * Wires WebSocket handling into ASP.NET Core: maps the middleware onto paths, registers handler
 * types by action name, and formats log ids for sockets.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TelnoVik.Talk.WebSockets
{
    public static class WsManagerExtensions
    {
        public static IApplicationBuilder MapWebSocketManager(this IApplicationBuilder app, PathString[] paths)
        {
            foreach (var path in paths)
            {
                // Each path gets its own branch running WsManagerMiddleware, with the root service
                // provider passed as a middleware argument.
                app.Map(path, x => x.UseMiddleware<WsManagerMiddleware>(app.ApplicationServices));
            }

            return app;
        }

        [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
        public static void RegisterWsHandlers<T>(this IServiceCollection services, string actionType)
            where T : IWsRequestHandler
        {
            services.Configure<WsHandlerRegistration>(opts =>
                {
                    // Each call adds one configure delegate, and the mappings accumulate when the
                    // options are built.
                    opts.Types.Add(actionType, typeof(T));
                }
            );
            // TryAddScoped keeps any earlier registration of T, so reusing a handler for several
            // actions adds no duplicates.
            services.TryAddScoped(typeof(T));
        }

        internal static string GetLogId(this WebSocketWrapper websocket)
        {
            // A null socket leaves the hash part empty, giving "@host:pid".
            return $"{websocket?.GetHashCode()}@{Environment.MachineName}:{Environment.ProcessId}";
        }
    }
}
