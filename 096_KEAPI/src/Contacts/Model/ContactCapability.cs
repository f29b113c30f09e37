using System;

namespace KE.API.Contacts.Model
{
    /// <summary>
    /// This is a bit-flag set, so values are combined with bitwise OR and each member keeps its own
    /// bit.
    /// </summary>
    [Flags]
    [Obsolete("Эти флаги (кроме Enabled) больше не используются в сервисе контактов. Нужно попытаться избавиться от перечисления. KELite-3919")]
    public enum ContactCapability
    {
        None = 0,
        NewsLetter = 1 << 0,
        Letter = 1 << 1,

        /// <summary>
        /// Теперь не используется.
        /// </summary>
        Ion = 1 << 2,

        /// <summary>
        /// Отправлять контакту что-либо можно только в случае, если этот флаг поднят.
        /// </summary>
        Enabled = 1 << 3
    }
}
