/*
 * Hooks to record an outgoing WebRequest and the WebResponse it gets back.
 */
using System.Net;

// ReSharper disable once CheckNamespace

namespace KE.API.Tools.Http
{
    public interface IHttpLogger
    {
        void LogRequest(WebRequest webRequest);
        void LogResponse(WebResponse webResponse);
    }
}
