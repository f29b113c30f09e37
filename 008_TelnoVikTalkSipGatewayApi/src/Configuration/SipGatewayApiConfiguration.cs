/*
 * Reads gateway API settings from IConfiguration on every property access, so each read sees the
 * current configuration.
 */
using Microsoft.Extensions.Configuration;

namespace TelnoVik.Talk.SipGateway.Api.Configuration;

public class SipGatewayApiConfiguration : ISipGatewayApiConfiguration
{
    public SipGatewayApiConfiguration(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// GetValue&lt;int&gt; yields 0 when the key is absent, so a missing port reads as zero rather
    /// than throwing.
    /// </summary>
    public int HttpPort => _configuration.GetValue<int>("HttpApi:HttpPort");

    public int HttpsPort => _configuration.GetValue<int>("HttpApi:HttpsPort");

    //ApiKey для запросов со SipGatewayInternalApi в Talk.Client
    public string TalkInternalApiKey => GetValue("TalkClient:TalkInternalApiKey");

    private string GetValue(string key) => _configuration[key];

    private readonly IConfiguration _configuration;
}
