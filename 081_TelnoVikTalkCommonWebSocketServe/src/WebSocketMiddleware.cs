/*
 * ASP.NET Core middleware that hands WebSocket upgrade requests to a caller-supplied callback.
 * Requests that are not WebSocket upgrades, or that the callback returns false for, get status 404
 * and go on to the next delegate. A shared static counter holds how many requests are currently
 * inside Invoke.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace TelnoVik.Talk.Common.WebSocketServer
{
    public class WebSocketMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly Func<HttpContext, Task<bool>> _acceptWebSocketCallback;
        /// <summary>
        /// Raised on entry and lowered on exit with Interlocked, so it counts requests in flight
        /// rather than a running total.
        /// </summary>
        public static int TotalProcessedConnections;

        public WebSocketMiddleware(RequestDelegate next, Func<HttpContext, Task<bool>> acceptWebSocketCallback)
        {
            _next = next;
            _acceptWebSocketCallback = acceptWebSocketCallback;
        }

        public async Task Invoke(HttpContext context)
        {
            Interlocked.Increment(ref TotalProcessedConnections);
            // The || short-circuits, so the callback only runs for genuine WebSocket requests.
            if (!context.WebSockets.IsWebSocketRequest || await _acceptWebSocketCallback(context) == false)
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                if (_next != null)
                    await _next(context);
            }
            Interlocked.Decrement(ref TotalProcessedConnections);
        }
    }
}
