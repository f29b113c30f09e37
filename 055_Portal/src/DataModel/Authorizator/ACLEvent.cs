using System;

namespace Portal.DataModel.Authorizator
{
    /// <summary>
    /// Событие атоморизатора об изменений на доступ к ресурсу
    /// </summary>
    public class ACLEvent : Portal.Common.EventBase
    {
        /// <summary>
        /// Уровень доступа
        /// </summary>
        public AuthorizatorAccessLevel AccessLevel { get; set; }

        /// <summary>
        /// Объект, на который выдается доступ
        /// </summary>
        public Identifier Object { get; set; }

        /// <summary>
        /// Субъект, кому выдается доступ
        /// </summary>
        public Identifier Subject { get; set; }
    }
}
