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
}
