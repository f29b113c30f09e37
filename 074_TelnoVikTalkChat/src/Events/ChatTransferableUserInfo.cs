/*
 * Flattened user snapshot embedded in chat events. It stands either for a registered user copied
 * from a User profile or for an anonymous participant that has only an id and a name. FromUserInfo
 * picks the factory from UserInfo.IsAnonymous. Anonymous instances leave every profile field at
 * its default. Registered ones copy the profile and turn null phone and avatar values into empty
 * strings.
 */
using System;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Chat.Events
{
    public class ChatTransferableUserInfo
    {
        public string UserId { get; set; }
        public string AnonymousName { get; set; }
        public string AnonymousId { get; set; }

        /// <summary>
        /// True when UserId is null or empty, so every instance built by CreateAnonymous is
        /// anonymous, because its UserId stays null.
        /// </summary>
        public bool IsAnonymous => string.IsNullOrEmpty(UserId);
        public string Login { get; set; }
        public string Firstname { get; set; }
        public string Surname { get; set; }
        public string Patronymic { get; set; }
        public bool Removed { get; set; }
        public bool Disabled { get; set; }
        /// <summary>
        /// The setter is internal, so outside this assembly the value comes only from the
        /// factories.
        /// </summary>
        public bool DeletedBySelf { get; internal set; }
        public UserType? Type { get; set; }
        public string InnerPhone { get; set; }
        public string MobilePhone { get; set; }
        public string Email { get; set; }
        public string AvatarUrl { get; set; }
        public string ProfileUrl { get; set; }
        public string TownPhone { get; set; }
        public string Key { get; set; }
        public string Post { get; set; }
        public UserStatus? Status { get; set; }

        public static ChatTransferableUserInfo CreateAnonymous(string anonymousId, string anonymousName)
        {
            return new ChatTransferableUserInfo
                {
                    AnonymousId = anonymousId,
                    AnonymousName = anonymousName,
                };
        }

        /// <summary>
        /// userProfile must not be null: the first member access would throw a
        /// NullReferenceException. ProfileUrl is copied as is, while AvatarUrl and the three phone
        /// fields fall back to empty strings.
        /// </summary>
        public static ChatTransferableUserInfo CreateForUser(User userProfile)
        {
            return new ChatTransferableUserInfo
                {
                    UserId = userProfile.Id,
                    Type = userProfile.Type,
                    Disabled = userProfile.Disabled,
                    Email = userProfile.Email,
                    Firstname = userProfile.Firstname,
                    Patronymic = userProfile.Patronymic,
                    Key = userProfile.Key,
                    Login = userProfile.Login,
                    Post = userProfile.Post,
                    Removed = userProfile.Removed,
                    Status = userProfile.Status,
                    Surname = userProfile.Surname,
                    AvatarUrl = userProfile.AvatarUrl ?? string.Empty,
                    InnerPhone = userProfile.InnerPhone ?? string.Empty,
                    MobilePhone = userProfile.MobilePhone ?? string.Empty,
                    ProfileUrl = userProfile.ProfileUrl,
                    TownPhone = userProfile.TownPhone ?? string.Empty,
                    DeletedBySelf = userProfile.DeletedBySelf,
                };
        }

        /// <summary>
        /// For a non-anonymous userInfo the caller must pass user, because its default of null goes
        /// straight to CreateForUser.
        /// </summary>
        public static ChatTransferableUserInfo FromUserInfo(UserInfo userInfo, User user = null)
        {
            return userInfo.IsAnonymous
                       ? CreateAnonymous(userInfo.AnonymousId, userInfo.AnonymousName)
                       : CreateForUser(user);
        }
    }
}
