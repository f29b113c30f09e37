namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    /// <summary>
    /// States run in order from Unprocessed through Processing to one of the three Processed
    /// states.
    /// </summary>
    public enum AddDocumentCommandState
    {
        /// <summary>
        /// Состояние по умолчанию, которое устанавливается в конструкторе
        /// </summary>
        Unprocessed,
        /// <summary>
        /// Устанавливается, када DC начинает добавляться в фоновом процессе
        /// </summary>
        Processing,
        /// <summary>
        /// Об успешном добавлении DC из фонового процесса
        /// </summary>
        ProcessedOK,
        /// <summary>
        /// Что хотя DC успешно добавлен, но была подавлена ошибка WarningHandlerMissingException
        /// </summary>
        ProcessedWarning,
        /// <summary>
        /// DC добален с ошибкой
        /// </summary>
        ProcessedError
    }
}
