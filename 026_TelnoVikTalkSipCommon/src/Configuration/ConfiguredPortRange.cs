/*
 * A configured port range whose bounds are checked for use.
 */
namespace TelnoVik.Talk.Sip.Common.Configuration
{
    public class ConfiguredPortRange
    {
        public int Start { get; set; }
        public int End { get; set; }

        /// <summary>
        /// Both ends must be valid port numbers with End strictly above Start; for example,
        /// 5000–5000 fails and 1–65535 passes.
        /// </summary>
        public bool IsValid() => Start > 0 && 
                                 End > Start && 
                                 End <= 65535;
    }
}
