/*
 * Holds display data for one link: title, subtitle, icon, target URL and a unique identifier.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class UserDomainCsiLink
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public string SubTitle { get; set; }
        public string Icon { get; set; }
        public string UniqueId { get; set; }
    }
}
