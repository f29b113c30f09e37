/*
 * Holds the host, port and scheme of one proxy server, read-only after construction; host and
 * scheme are trimmed, so neither may be null.
 */
namespace KE.API.Tools
{
    /// <summary>
    /// Прокси сервер
    /// </summary>
    public class Proxy
    {
        public readonly string Host;
        public readonly int Port;
        public readonly string Scheme;

        public Proxy(string host, int port, string scheme)
        {
            Host = host.Trim();
            Port = port;
            Scheme = scheme.Trim();
        }
    }
}
