/*
 * Error payload with an id, a message, a session id and extra name/value pairs.
 */
using System.Collections.Generic;

namespace KE.API.TransportObjects
{
    public interface IExternError
    {
        string Id { get; }
        string Message { get; }
        string SessionId { get; }

        Dictionary<string, string> AdditionalProperties { get; }
    }
}
