/*
 * User profile data built through Create, since every property except Department has a private
 * setter; Department alone can still be changed afterwards from outside. Create copies each
 * argument into the matching property unchanged, with the first name as the only exception.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class OidcUserInfo
    {
        private const string DefaultUserName = "User";
        
        public string? Firstname { get; private set; }

        public string? Surname { get; private set; }

        public string? Patronymic { get; private set; }

        public string? Department { get; set; }

        public string? Login { get; private set; }

        public string? PortalUserId { get; private set; }

        public string? ProfileUrl { get; private set; }

        public string? Name { get; private set; }

        public string? Email { get; private set; }

        public string? Picture { get; private set; }

        public string? Key { get; private set; }

        public string? Post { get; private set; }

        public string? Phone { get; private set; }

        public string? InnerPhone { get; private set; }

        public string? TownPhone { get; private set; }

        public static OidcUserInfo Create(string? key, string? email, string picture, string name, string login, string profileUrl, string? firstname, string surname, string patronymic, string department, string post, string phone, string innerPhone, string townPhone, string portalUserId)
        {
            // Only null or empty counts as missing here: a null or "" first name becomes "User",
            // while a whitespace-only " " is kept as is. No other argument gets a fallback, so a
            // null name, email or key is stored as null.
            if (string.IsNullOrEmpty(firstname))
                firstname = DefaultUserName;

            return new OidcUserInfo
            {
                Name = name,
                Key = key,
                Email = email,
                Picture = picture,
                Login = login,
                ProfileUrl = profileUrl,
                Firstname = firstname,
                Surname = surname,
                Patronymic = patronymic,
                Department = department,
                Post = post,
                Phone = phone,
                InnerPhone = innerPhone,
                TownPhone = townPhone,
                PortalUserId = portalUserId,
            };
        }
    }
}
