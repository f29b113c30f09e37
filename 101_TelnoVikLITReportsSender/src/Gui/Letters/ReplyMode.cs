namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    /// <summary>
    /// How the subject of a reply is built from the original message; the numbers are explicit and
    /// must not be renumbered.
    /// </summary>
    public enum ReplyMode
    {
        /// <summary>
        /// Стандартный - заголовок подставляется в базовом виде
        /// </summary>
        Standart = 0,

        /// <summary>
        /// Обратная конвертация - из исходного сообщения будет убран первый префикс получателя и добавлен наш
        /// </summary>
        Retroconversion = 1,

        /// <summary>
        /// Пустая обратная конвертация - из исходного сообщения будет убран первый префикс получателя
        /// </summary>
        RetroconversionEmpty = 2,
    }
}
