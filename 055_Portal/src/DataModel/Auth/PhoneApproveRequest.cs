using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace Portal.DataModel.Auth
{
    /// <summary>
    /// Запрос на подтверждение кода из смс
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public class PhoneApproveRequest
    {
        /// <summary>
        /// Телефон
        /// </summary>
        public string Phone;

        /// <summary>
        /// Код из смс
        /// </summary>
        public string Code;

        /// <summary>
        /// Ip-адрес пользователя
        /// </summary>
        public IPAddress Ip;
    }
}
