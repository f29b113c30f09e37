/*
 * A stored record naming one host that must bypass the proxy.
 */
using Backyard.Data;

namespace TelnoVik.Talk.WebProxy.Entities;

public class WebProxyBypassHost : IHasPrimaryKey<string>
{
    public string Id { get; }

    public string Host { get; set; } = null!;
}
