/*
 * Maps the bypass-host entity to the MongoDB collection named webProxyBypassHosts.
 */
using Backyard.Data.MongoDb;
using TelnoVik.Talk.WebProxy.Entities;

namespace TelnoVik.Talk.WebProxy.Maps;

public class WebProxyBypassHostMap : MongoClassMap<WebProxyBypassHost>
{
    public WebProxyBypassHostMap()
    {
        ToCollection("webProxyBypassHosts");
    }
}
