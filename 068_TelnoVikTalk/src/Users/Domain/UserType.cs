using JetBrains.Annotations;

namespace TelnoVik.Talk.Users.Domain
{
    /// <summary>
    /// Zero is the default, so an unset type reads as Normal.
    /// </summary>
    [PublicAPI]
    public enum UserType
    {
        /// <summary>
        ///     Обычный пользователь
        /// </summary>
        Normal = 0,

        /// <summary>
        ///     Киоск
        /// </summary>
        Kiosk = 1
    }
}
