using System;

namespace Portal.DataModel.Authorizator
{
    /// <summary>
    /// Привязка одного объекта к другому
    /// </summary>
    public class BindingEvent : Portal.Common.EventBase
    {
        /// <summary>
        /// Идентификатор аккаунта
        /// </summary>
        public Guid AccountId { get; set; }

        /// <summary>
        /// Объект
        /// </summary>
        public Identifier Object { get; set; }

        /// <summary>
        /// Контейнер
        /// </summary>
        public Identifier Container { get; set; }
    }
}
