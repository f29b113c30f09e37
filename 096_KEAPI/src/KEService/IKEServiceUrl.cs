/*
 * Turns a server name or URL into a service Uri or a web address. It also offers a Try variant and
 * a validity check.
 */
using System;

namespace KE.API.KEService
{
    public interface IKEServiceUrl
    {
        Uri BuildKEServiceUri(string serverNameOrUrl);
        string TryBuildKEWebAddress(string serverNameOrUrl);
        string BuildKEWebAddress(string serverNameOrUrl);
        bool IsValid(string serverNameOrUrl);
    }
}
