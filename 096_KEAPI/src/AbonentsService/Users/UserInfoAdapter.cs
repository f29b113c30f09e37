/*
 * Turns a UserInfo received from transport into one whose ids are decoded through the injected URN
 * decoder.
 */
using System;
using KE.API.Tools;

namespace KE.API.AbonentsService.Users
{
    public class UserInfoAdapter : IUserInfoAdapter
    {
        public UserInfoAdapter(IKELiteUrnDecoder urnDecoder)
        {
            if (urnDecoder == null)
                throw new ArgumentNullException(nameof(urnDecoder));

            this.urnDecoder = urnDecoder;
        }

        /// <summary>
        /// Fails when the user, its abonent reference or its main-organization reference is null.
        /// It decodes the user id, abonent id and main-organization id, and returns a new UserInfo.
        /// Links are passed through as the same array, not copied.
        /// </summary>
        public UserInfo FromTransport(UserInfo userInfo)
        {
            if (userInfo == null)
                throw new ArgumentNullException(nameof(userInfo));

            if (userInfo.AbonentId == null)
                throw new ArgumentException("Не указан id абонента");
            if (userInfo.MainOrganizationId == null)
                throw new ArgumentException("Не указан id головной организации");
            return new UserInfo
                {
                    AbonentId = new IdInfo(urnDecoder.Decode(userInfo.AbonentId.Id)),
                    Id = urnDecoder.Decode(userInfo.Id),
                    MainOrganizationId = new IdInfo(urnDecoder.Decode(userInfo.MainOrganizationId.Id)),
                    Links = userInfo.Links
                };
        }

        private readonly IKELiteUrnDecoder urnDecoder;
    }
}
