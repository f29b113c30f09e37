// TelnoVik.LIT.KELite.Core.Services: the addresses of the outside services the core talks to (a section of the core settings).
namespace TelnoVik.LIT.KELite.Core.Services
{
    public class ServicesSettings
    {
        /// <summary>The reporting service that takes the program's metrics; none set keeps them from being sent.</summary>
        public string ReportingUrl { get; set; }

        /// <summary>The reporting service's KELite API that is asked when no account names a server (support, updates).</summary>
        public string KELiteApiUrl { get; set; }
    }
}
