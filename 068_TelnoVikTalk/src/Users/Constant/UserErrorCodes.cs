using JetBrains.Annotations;

namespace TelnoVik.Talk.Users.Constant
{
    /// <summary>
    /// The codes are their own field names, so the string value equals the identifier.
    /// </summary>
    [PublicAPI]
    public class UserErrorCodes
    {
        /// <summary>
        ///     Невозможно изменить пользователя, т.к. после изменений не осталось активных администраторов в домене
        /// </summary>
        public static readonly string DomainMustHaveAdmin = nameof(DomainMustHaveAdmin);

        /// <summary>
        ///     Невозможно изменить администратора, т.к. это является его единственной ролью в домене
        /// </summary>
        public static readonly string DomainMustHaveAdmin_SingleUser = nameof(DomainMustHaveAdmin_SingleUser);
    }
}
