namespace KE.API.FSprinterV3.TransportObjects
{
    /// <summary>
    /// User data sent with a print request for the printed form.
    /// </summary>
    public class AccountInfo
    {
        /// <summary>
        /// Инн пользователя
        /// </summary>
        public string Inn { get; set; }

        /// <summary>
        /// Фио пользователя
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Информация о организации
        /// </summary>
        public OrganizationInfo Organization { get; set; }
    }
}
