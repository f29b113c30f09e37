using System;

namespace Portal.Common
{
    /// <summary>
    /// Холдер пользователя и аккаунта
    /// </summary>
    public class AbonentAndUserHolder
    {
        /// <summary>
        /// Идентификатор аккаунта
        /// </summary>
        public Guid AbonId { get; set; }
        /// <summary>
        /// Идентификатор пользователя
        /// </summary>
        public Guid UserId { get; set; }
    }
}
