/*
 * Result of a user lookup: Found flags a match and User holds the user.
 */
using TelnoVik.Talk.Web.Entities;

namespace TelnoVik.Talk.Telephony.RegistrationService.Domain
{
    public class FindUserResponse
    {
        public bool Found { get; set; }
        public TalkUser User { get; set; }
    }
}
