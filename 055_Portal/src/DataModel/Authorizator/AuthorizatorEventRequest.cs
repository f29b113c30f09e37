namespace Portal.DataModel.Authorizator
{
    /// <summary>
    /// Запрос на чтение событий из лога Авторизатора
    /// </summary>
    public class AuthorizatorEventRequest
    {
        /// <summary>
        /// Смещение в логе
        /// </summary>
        public long? Offset { get; set; }

        /// <summary>
        /// Количество запрашиваемых событий
        /// </summary>
        public int? Take { get; set; }

        /// <summary>
        /// Читать лог с конца. Offset при этом должен быть равен null
        /// </summary>
        public bool? ReadFromEnd { get; set; }
    }
}
