/*
 * Settings bound from configuration: internal API key and optional request timeout.
 */
namespace TelnoVik.Talk.SipAdapter.Client.Configuration;

public class SipAdapterClientConfiguration
{
    public string TalkInternalApiKey { get; set; }
    
    public TimeSpan? Timeout { get; set; }
}
