// Written for the build: the DLP common extensions were not shipped; only the member callers use.
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Extensions;

namespace TelnoVik.Talk.Dlp.Common.Extensions
{
    public static class DlpUserExtensions
    {
        public static DlpUser ToDlpUser(this User user) => new()
        {
            UserId = user.Id,
            Login = user.Login,
            Email = user.Email,
            Name = user.ToUserInfo().GetSurnameFirstName(),
            UserType = DlpUserType.TalkUser
        };
    }
}
