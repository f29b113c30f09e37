/*
 * Carries two proxy indicators, stored as strings and set only at initialization.
 */
#nullable enable
namespace TelnoVik.Talk.Common
{
    public class ProxyInfo
    {
        public string IsViaProxy { get; init; }
        public string IsViaTor { get; init; }
    }
}
