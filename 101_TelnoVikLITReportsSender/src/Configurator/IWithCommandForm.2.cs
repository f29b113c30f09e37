namespace TelnoVik.LIT.ReportsSender.Configurator
{
    /// <summary>
    ///     Форма, выполняющая команду.
    ///     Содержит результат выполнения этой команды.
    /// </summary>
    public interface IWithCommandForm<TResult> : IWithCommandForm
    {
        /// <summary>
        /// Written by the command when it finishes and read by the caller after the dialog closes.
        /// </summary>
        TResult CommandResult { get; set; }
    }
}
