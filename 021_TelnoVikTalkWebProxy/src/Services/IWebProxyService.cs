/*
 * Two ways to get an optional proxy: per target host, or unconditionally.
 */
using System.Net;
using System.Threading.Tasks;

namespace TelnoVik.Talk.WebProxy.Services;

using WebProxy = System.Net.WebProxy;

public interface IWebProxyService
{
    Task<WebProxy?> Get(string host);
    WebProxy? Get();
}
