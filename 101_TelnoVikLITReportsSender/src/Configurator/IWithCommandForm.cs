using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Configurator
{
    /// <summary>
    /// Form that runs a command and shows its progress through ContinuousProcessControl.
    /// </summary>
    public interface IWithCommandForm : IForm
    {
        /// <summary>
        ///     элемент управления, позволяющий отобразить процесс выполнения команды
        /// </summary>
        IContinuousProcessControl ContinuousProcessControl { get; }
    }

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
