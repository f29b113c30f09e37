/*
 * Flat, mutable copy of a user's profile, built by User.ToSerializableInfo. Avatar data is split
 * into separate hash, width, height and face fields, and GetAvatarInfo joins them back into one
 * object. Status and the inactive check read the stored flags directly.
 */
namespace TelnoVik.Talk.Platform.Users.Domain
{
    public class SerializableRegisteredUserInfo : IRegisteredUserInfo
    {
        public string? Login { get; set; }

        public string? Firstname { get; set; }

        public string? Surname { get; set; }

        public string? Patronymic { get; set; }

        public string? Department { get; set; }

        public bool Removed { get; set; }

        public bool Disabled { get; set; }

        public bool DeletedBySelf { get; set; }

        public UserType Type { get; set; }

        public string? InnerPhone { get; set; }

        public string[]? Features { get; set; }

        public string? MobilePhone { get; set; }

        public string? Email { get; set; }

        public string? AvatarUrl { get; set; }

        public string? ProfileUrl { get; set; }

        public string? Key { get; set; }

        public string? Post { get; set; }

        public UserStatus? Status { get; set; }

        public string? AvatarContentHash { get; set; }
        public int? AvatarWidth { get; set; }
        public int? AvatarHeight { get; set; }
        public FaceRectangle? AvatarFaceRectangle { get; set; }
        public string? Id { get; set; }

        /// <summary>
        /// Returns null unless both width and height are set. The content hash and face rectangle
        /// are passed on as they are, even when null.
        /// </summary>
        public AvatarInfo? GetAvatarInfo()
        {
            if (!AvatarWidth.HasValue || !AvatarHeight.HasValue)
                return null;
            return AvatarInfo.Create(AvatarContentHash, AvatarWidth.Value, AvatarHeight.Value, AvatarFaceRectangle);
        }

        public UserStatus? GetStatus()
        {
            return Status;
        }

        /// <summary>
        /// Either flag is enough to make the user inactive. DeletedBySelf plays no part in this
        /// check.
        /// </summary>
        public bool Inactive() => Disabled || Removed;
    }
}
