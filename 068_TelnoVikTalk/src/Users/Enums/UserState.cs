using JetBrains.Annotations;

namespace TelnoVik.Talk.Users.Enums
{
    /// <summary>
    /// Zero is the default, so an unset state reads as None.
    /// </summary>
    [PublicAPI]
    public enum UserState
    {
        /// <summary>
        ///     Состояние неизвестно
        /// </summary>
        None = 0,

        /// <summary>
        ///     Активный
        /// </summary>
        Active = 1,

        /// <summary>
        ///     Неактивный
        /// </summary>
        Inactive = 2
    }
}
