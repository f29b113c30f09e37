/*
 * Turns a connected user's info into a DlpUser. Anonymous users are built from their anonymous
 * name and id with no lookup, while registered users are fetched through IUsersService and
 * converted with ToDlpUser. Both overloads follow the same steps, one for WebSocket user info and
 * one for UserInfo.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Dlp.Common.Extensions;
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.WebSockets;

namespace TelnoVik.Talk.Dlp.EventsProducers
{
    public class DlpUsersService : IDlpUsersService
    {
        public DlpUsersService(IUsersService usersService, ILogger<DlpUsersService> logger)
        {
            usersService_ = usersService;
            logger_ = logger;
        }

        public async Task<DlpUser?> GetDlpUser(WsUserInfo userInfo)
        {
            // Anonymous users have no login or email, so those stay null and UserId takes the
            // anonymous id.
            if (userInfo.IsAnonymous)
            {
                return new()
                {
                    Name = userInfo.AnonymousName,
                    Login = null,
                    Email = null,
                    UserId = userInfo.AnonymousId,
                    UserType = DlpUserType.Anonymous
                };
            }

            // One id is requested; SingleOrDefault gives null on an empty result and throws if
            // more than one user comes back.
            var user = (await usersService_.GetByIds([userInfo.UserId], true)).SingleOrDefault();

            if (user == null)
                logger_.LogWarning("Пользователь {UserId} не существует", userInfo.UserId);

            // A missing user is logged above and yields null, so callers must handle a null
            // DlpUser.
            return user?.ToDlpUser();
        }

        /// <summary>
        /// Same steps as the WsUserInfo overload, applied to UserInfo.
        /// </summary>
        public async Task<DlpUser?> GetDlpUser(UserInfo userInfo)
        {
            if (userInfo.IsAnonymous)
            {
                return new()
                {
                    Name = userInfo.AnonymousName,
                    Login = null,
                    Email = null,
                    UserId = userInfo.AnonymousId,
                    UserType = DlpUserType.Anonymous
                };
            }

            var user = (await usersService_.GetByIds([userInfo.UserId], true)).SingleOrDefault();

            if (user == null)
                logger_.LogWarning("Пользователь {UserId} не существует", userInfo.UserId);

            return user?.ToDlpUser();
        }


        private readonly IUsersService usersService_;

        private readonly ILogger<DlpUsersService> logger_;
    }
}
