namespace TelnoVik.Talk.UserDomains.Domain
{
    /// <summary>
    /// Support link shown to a domain's users; all fields are free text with no validation.
    /// </summary>
    public class UserDomainCsiLink
    {
        /// <summary>
        /// Заголовок, название ссылки
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Куда будем переходить при нажатии
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Дополнительная информация, например, пользователь, к которому ссылка будет привязана
        /// </summary>
        public string SubTitle { get; set; }

        /// <summary>
        /// В будущем может быть использовано для определения иконки. Сейчас нет смысла.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// На всякий случай..
        /// </summary>
        public string UniqueId { get; set; }
    }
}
