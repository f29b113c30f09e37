namespace KE.API.FSprinterV3.TransportObjects
{
    /// <summary>
    /// Wraps the current user's data sent with a print request.
    /// </summary>
    public class ClientInfo
    {
        /// <summary>
        /// Информация о текущем пользователе
        /// </summary>
        public AccountInfo CurrentAccount { get; set; }
    }
}
