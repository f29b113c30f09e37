using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace Portal.DataModel.Auth
{
    /// <summary>
    /// Запрос на отправку смс для подтверждения телефона
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public class PhoneCheckRequest
    {
        /// <summary>
        /// Телефон
        /// </summary>
        public string Phone;

        /// <summary>
        /// Время жизни кода
        /// </summary>
        public long? Ttl;

        /// <summary>
        /// Ip-адрес пользователя
        /// </summary>
        public IPAddress Ip;

        /// <summary>
        /// Шаблон смс
        /// </summary>
        public string SmsTemplate;
    }
}
