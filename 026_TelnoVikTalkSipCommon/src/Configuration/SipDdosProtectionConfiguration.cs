/*
 * Settings for DDoS protection: an on/off switch, a request threshold for banning, ban and check
 * periods in minutes, and whitelisted IPs.
 */
namespace TelnoVik.Talk.Sip.Common.Configuration
{
    public class SipDdosProtectionConfiguration
    {
        public int DdosBlackListPeriodInMinutes { get; set; }
        public int MaxRequestForBan { get; set; }
        public int EnsurePeriodInMinutes { get; set; }
        public bool DdosProtectionIsEnabled { get; set; }
        public string[] IpWhiteList { get; set; }
    }
}
