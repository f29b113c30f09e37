/*
 * Domain entity for a registered user in a user domain, holding profile, contact, presence, avatar
 * and audit data. Create builds a user with the email lowercased and the sync date stamped, and
 * the key constructor rejects a blank key. Profile fields change through Update, which applies a
 * list of typed edits in order, or through Modify, which only overwrites arguments that are not
 * null. Removal and disabling are stored as flags, not as deletion. ToSerializableInfo copies the
 * current state into a flat SerializableRegisteredUserInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Backyard.Data;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Platform.Users.Domain.Masking;
using TelnoVik.Talk.Platform.UserDomains.Domain;

using UserDomain = TelnoVik.Talk.Platform.UserDomains.Domain.UserDomain;

namespace TelnoVik.Talk.Platform.Users.Domain
{
    public class User : IHasPrimaryKey<string>, IRegisteredUserRefInfo, IRegisteredUserKey, IRegisteredUserInfo
    {
        /// <summary>
        /// Runs no validation, so Key, DomainId and Contacts stay unset until assigned.
        /// </summary>
        internal User()
        {
        }

        /// <summary>
        /// Chains to the key constructor first, so a blank key throws before any other field is
        /// set. SyncDate gets the current UTC time, and a null contact list becomes an empty array.
        /// </summary>
        private User(string domainId, UserType userType, string key, string? login,
                     string? firstname, string? surname, string? patronymic, string? department, string? post, string? email, string? avatarUrl,
                     string? profileUrl, string? innerPhone, UserContact[]? contacts, AvatarInfo? avatarInfo = null, string id = null, string? portalUserId = null)
            : this(key)
        {
            DomainId = domainId;
            Id = id;
            Type = userType;
            Firstname = firstname;
            Surname = surname;
            Patronymic = patronymic;
            Department = department;
            SyncDate = DateTime.UtcNow;
            Email = email;
            AvatarUrl = avatarUrl;
            ProfileUrl = profileUrl;
            Login = login;
            Post = post;
            Contacts = contacts ?? Array.Empty<UserContact>();
            AvatarInfo = avatarInfo;
            InnerPhone = innerPhone;
            PortalUserId = portalUserId;
        }

        internal User(string key)
        {
            // Null, empty and whitespace-only keys all throw. The exception message is the text
            // "key".
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException(nameof(key));
            Key = key;
        }

        public string? Login { get; private set; }
        public string? PortalUserId { get; private set; }
        public string? Firstname { get; private set; }
        public string? Surname { get; private set; }

        /// <summary>
        /// Uppercase hex of the UTF-8 bytes of the lowercased surname, recomputed on every read.
        /// For example, "Ab" becomes "ab", bytes 61 62, giving "6162", and a null surname gives an
        /// empty string. The empty private setter discards any assigned value, so the property
        /// always follows Surname.
        /// </summary>
        public string SurnameHex
        {
            get
            {
                var bytes = Encoding.UTF8.GetBytes(Surname?.ToLower() ?? string.Empty);
                return Convert.ToHexString(bytes);
            }
            private set { }
        }

        /// <summary>
        /// Same encoding as SurnameHex, applied to Firstname.
        /// </summary>
        public string FirstnameHex
        {
            get
            {
                var bytes = Encoding.UTF8.GetBytes(Firstname?.ToLower() ?? string.Empty);
                return Convert.ToHexString(bytes);
            }
            private set { }
        }

        /// <summary>
        /// Same encoding as SurnameHex, applied to Patronymic.
        /// </summary>
        public string PatronymicHex
        {
            get
            {
                var bytes = Encoding.UTF8.GetBytes(Patronymic?.ToLower() ?? string.Empty);
                return Convert.ToHexString(bytes);
            }
            private set { }
        }

        /// <summary>
        /// Same encoding as SurnameHex, applied to Email, which the setters shown here already
        /// lowercase.
        /// </summary>
        public string EmailHex
        {
            get
            {
                var bytes = Encoding.UTF8.GetBytes(Email?.ToLower() ?? string.Empty);
                return Convert.ToHexString(bytes);
            }
            private set { }
        }

        public string? Patronymic { get; private set; }
        public string? Department { get; private set; }
        public DateTime SyncDate { get; private set; }
        public bool Removed { get; private set; }
        public DateTime? RemoveDate { get; private set; }
        public bool Disabled { get; internal set; }
        public DateTime? DisableDate { get; private set; }
        public bool DeletedBySelf { get; internal set; }
        public UserType Type { get; internal set; }
        public string? InnerPhone { get; set; }
        public string[]? Features { get; set; }
        public string? MobilePhone { get; set; }
        public string? Email { get; private set; }
        public string? AvatarUrl { get; private set; }
        public string? ProfileUrl { get; set; }
        public string? LyncPhone { get; set; }
        public string? TownPhone { get; set; }
        public string? Telegram { get; set; }
        public string? Slack { get; set; }
        public string Key { get; private set; }
        public string? Post { get; private set; }
        public UserStatus? Status { get; internal set; }
        public UserPresenceStatus? PresenceStatus { get; internal set; }

        public void SetStatus(UserStatus userStatus)
        {
            Status = userStatus;
        }

        public DateTime? PresenceStatusUpdateDate { get; private set; }

        public DateTime? LastActivityDate { get; private set; }

        /// <summary>
        /// Window used by IsActive: activity older than one hour no longer counts.
        /// </summary>
        public static readonly TimeSpan ActivityUpdateTimeSpan = TimeSpan.FromHours(1);
        public int MaxActiveRecordingsCount { get; private set; }

        public string DomainId { get; private set; }

        /// <summary>
        /// Returns the stored AvatarInfo, which can be null. It is set by the constructor or
        /// SetAvatarInfo and cleared when Update changes AvatarUrl.
        /// </summary>
        public AvatarInfo GetAvatarInfo()
        {
            return AvatarInfo;
        }

        public AvatarInfo? AvatarInfo { get; private set; }

        [Obsolete("Используйте IUserRolesService")] public HashSet<string>? Roles { get; private set; }

        public UserContact[]? Contacts { get; private set; }

        /// <summary>
        /// A contact that has a UserId first removes any entry whose id, phone or email equals that
        /// id, so that user is listed once. Contacts with only a phone or email are appended
        /// without a duplicate check. The array is rebuilt on each call, and a null Contacts starts
        /// a new list.
        /// </summary>
        public void AddContact(UserContact contact)
        {
            if (contact.UserId != null)
                RemoveContact(contact.UserId);
            var contacts = Contacts?.ToList() ?? new List<UserContact>();
            contacts.Add(contact);
            Contacts = contacts.ToArray();
        }

        public void RemoveContact(string contactRef)
        {
            // Drops every contact whose UserId, phone number or email equals contactRef, so one
            // value can remove contacts of different kinds. A null Contacts stays null.
            Contacts = Contacts?.Where(c => c.UserId != contactRef && c.PhoneNumber != contactRef && c.Email != contactRef).ToArray();
        }

        public DateTime? Modified { get; internal set; }
        [Obsolete] public string? ModifiedBy { get; internal set; }
        public Owner? ChangedBy { get; private set; }

        [Obsolete("Не использовать")]
        public bool PinActive { get; private set; }

        public string? Id { get; internal set; }

        public bool Inactive() => Disabled || Removed;

        public void SetLastActivityDate(DateTime lastActivityDate)
        {
            LastActivityDate = lastActivityDate;
        }

        public bool IsActive()
        {
            // A null date returns false. Otherwise the date is compared with DateTime.UtcNow, so
            // activity stamped at 10:00 UTC counts as active until 11:00 UTC.
            return LastActivityDate != null && LastActivityDate > DateTime.UtcNow - ActivityUpdateTimeSpan;
        }

        public void ChangeKey(string key)
        {
            // Unlike the key constructor, no blank check is made here.
            Key = key;
        }

        public void ChangePortalUserId(string portalUserId)
        {
            PortalUserId = portalUserId;
        }

        public bool IsKioskUser()
        {
            return Type == UserType.Kiosk;
        }

        public bool IsGuest()
        {
            return Type == UserType.Guest;
        }

        /// <summary>
        /// Sets the removed flag and stamps RemoveDate with the current UTC time. The object and
        /// its data are kept.
        /// </summary>
        public void Delete()
        {
            Removed = true;
            RemoveDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Clears both Removed and Disabled. RemoveDate, DisableDate and DeletedBySelf keep their
        /// values.
        /// </summary>
        public void Restore()
        {
            Removed = false;
            Disabled = false;
        }

        /// <summary>
        /// Returns "Firstname Surname" when a surname exists, otherwise Firstname alone, which can
        /// be null.
        /// </summary>
        public string GetShortName()
        {
            if (!string.IsNullOrEmpty(Surname))
                return Firstname + " " + Surname;
            return Firstname;
        }

        /// <summary>
        /// Only the surname is masked. With NameAndFirstLetterOfSurname, "Anna Smith" becomes "Anna
        /// S.". With NameOnly the masked surname is empty, so just the first name is returned.
        /// Unlike GetShortName, a null first name with no surname gives an empty string.
        /// </summary>
        public string GetMaskedShortName(NameMaskingMode maskingMode)
        {
            var surname = string.IsNullOrEmpty(Surname) ? Surname : GetMaskedSurname(maskingMode, Surname);

            if (!string.IsNullOrEmpty(surname))
                return Firstname + " " + surname;
            return Firstname ?? "";
        }

        /// <summary>
        /// Called only with a non-empty surname, so reading its first character stays in range. Any
        /// other mode returns the surname unchanged.
        /// </summary>
        private static string GetMaskedSurname(NameMaskingMode maskingMode, string surname)
        {
            return maskingMode switch
            {
                NameMaskingMode.NameAndFirstLetterOfSurname => $"{surname[0]}.",
                NameMaskingMode.NameOnly => "",
                _ => surname
            };
        }

        public string GetSurnameFirstName()
        {
            // Joins with one space even when a part is missing, which leaves a leading or trailing
            // space.
            return Surname + " " + Firstname;
        }

        public string GetFullname()
        {
            // Always joins three parts with spaces, so a missing patronymic leaves a trailing
            // space, as in "Smith Anna ".
            return $"{Surname} {Firstname} {Patronymic}";
        }

        public string GetFormattedUserName(NameDisplayType nameDisplayType)
        {
            // Any value other than SurnameFirstnamePatronymic, including unknown values, falls back to the short
            // name.
            var userName = nameDisplayType switch
            {
                NameDisplayType.FirstnameSurname => GetShortName(),
                NameDisplayType.SurnameFirstnamePatronymic => GetFullname(),
                _ => GetShortName()
            };
            return userName;
        }

        /// <summary>
        /// Only the domain's Id is kept. A null userType becomes default(UserType), the email is
        /// lowercased with the invariant culture, and the contact list starts empty. A blank key
        /// throws ArgumentException through the key constructor.
        /// </summary>
        public static User Create(UserDomain domain, string key,
                                  string? login,
                                  string? firstname,
                                  string? surname,
                                  string? patronymic,
                                  string? post,
                                  string? email,
                                  string? avatarUrl,
                                  string? profileUrl,
                                  string? innerPhone = null,
                                  AvatarInfo? avatarInfo = null,
                                  UserType? userType = null,
                                  string id = null,
                                  string department = null,
                                  string? portalUserId = null)
        {
            return new User(domain.Id, userType ?? default, key, login, firstname, surname, patronymic, department, post, email?.ToLowerInvariant(), avatarUrl, profileUrl, innerPhone, null, avatarInfo, id, portalUserId);
        }

        /// <summary>
        /// Edits run in array order, so a later edit to the same property wins. An unsupported
        /// property type throws ArgumentOutOfRangeException, and edits applied before it stay in
        /// place. An AvatarUrl edit also clears AvatarInfo, and an Email edit is lowercased.
        /// </summary>
        public void Update(UserModifyParams[] userModifyParams)
        {
            foreach (var item in userModifyParams)
            {
                switch (item.PropertyType)
                {
                    case UserPropertyType.Firstname:
                        Firstname = (string?)item.Value;
                        break;
                    case UserPropertyType.Surname:
                        Surname = (string?)item.Value;
                        break;
                    case UserPropertyType.Patronymic:
                        Patronymic = (string?)item.Value;
                        break;
                    case UserPropertyType.Department:
                        Department = (string?)item.Value;
                        break;
                    case UserPropertyType.InnerPhone:
                        InnerPhone = (string?)item.Value;
                        break;
                    case UserPropertyType.TownPhone:
                        TownPhone = (string?)item.Value;
                        break;
                    case UserPropertyType.AvatarUrl:
                        AvatarUrl = (string?)item.Value;
                        AvatarInfo = null;
                        break;
                    case UserPropertyType.ProfileUrl:
                        ProfileUrl = (string?)item.Value;
                        break;
                    case UserPropertyType.Post:
                        Post = (string?)item.Value;
                        break;
                    case UserPropertyType.Email:
                        Email = ((string?)item.Value)?.ToLowerInvariant();
                        break;
                    case UserPropertyType.Login:
                        Login = (string?)item.Value;
                        break;
                    case UserPropertyType.MobilePhone:
                        MobilePhone = (string?)item.Value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// A null argument means "leave unchanged", so this method cannot clear a field, though an
        /// empty string still overwrites. Unlike Update, changing AvatarUrl here keeps AvatarInfo.
        /// </summary>
        public void Modify(string? login = null, string? firstname = null, string? surname = null, string? patronymic = null, string? post = null, string? avatarUrl = null, string? profileUrl = null, string? department = null)
        {
            if (login != null) Login = login;
            if (firstname != null) Firstname = firstname;
            if (surname != null) Surname = surname;
            if (patronymic != null) Patronymic = patronymic;
            if (post != null) Post = post;
            if (avatarUrl != null) AvatarUrl = avatarUrl;
            if (profileUrl != null) ProfileUrl = profileUrl;
            if (department != null) Department = department;
        }

        public void UpdateEmail(string? email)
        {
            // Lowercases with the invariant culture, as Create and Update do. Null clears the
            // email.
            Email = email?.ToLowerInvariant();
        }

        public void SetId(string id)
        {
            Id = id;
        }
        
        public void SetAvatarUrl(string? avatarUrl)
        {
            // Leaves AvatarInfo untouched, unlike an AvatarUrl edit through Update.
            AvatarUrl = avatarUrl;
        }

        public void SetAvatarInfo(AvatarInfo? avatarInfo)
        {
            AvatarInfo = avatarInfo;
        }

        public void SetOwner(Owner setBy)
        {
            // Records who made the change and stamps Modified with the current UTC time.
            ChangedBy = setBy;
            Modified = DateTime.UtcNow;
        }

        public SerializableRegisteredUserInfo ToSerializableInfo()
        {
            // DomainId, contacts, the extra phone and messenger fields and DeletedBySelf are not
            // copied, so DeletedBySelf reads false. The avatar is split into hash, width, height
            // and face, and Features is the same array instance, not a copy.
            return new SerializableRegisteredUserInfo
                {
                    Login = Login,
                    Firstname = Firstname,
                    Surname = Surname,
                    Patronymic = Patronymic,
                    Department = Department,
                    Removed = Removed,
                    Disabled = Disabled,
                    Type = Type,
                    InnerPhone = InnerPhone,
                    Features = Features,
                    MobilePhone = MobilePhone,
                    Email = Email,
                    AvatarUrl = AvatarUrl,
                    ProfileUrl = ProfileUrl,
                    Key = Key,
                    Post = Post,
                    Status = Status,
                    AvatarContentHash = AvatarInfo?.ContentHash,
                    AvatarWidth = AvatarInfo?.Width,
                    AvatarHeight = AvatarInfo?.Height,
                    AvatarFaceRectangle = AvatarInfo?.Face,
                    Id = Id,
                };
        }
    }
}
