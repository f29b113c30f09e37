using System;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    ///     Интерфейс элемента управления, информирующего о состоянии процесса выполнения (запущен, выполнен, ошибка, отменён).
    ///     Также позволяет определить отменяемость процесса.
    /// </summary>
    public interface IContinuousProcessControl
    {
        /// <summary>
        /// A null onCancelAction means the process cannot be cancelled.
        /// </summary>
        void SetRunningState(string text, [CanBeNull] Action onCancelAction);
        void SetCompletedState(string text);
        /// <summary>
        /// Takes the exception that caused the error together with the message text.
        /// </summary>
        void SetErrorState(string text, Exception exception);
        void SetCanceledState();
        void SetText(string text);
        void SetCancelLinkText(string text);
    }
}
