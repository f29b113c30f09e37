using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Jobs;
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.AutoUpdate
{
    //NOTE Нужно, чтобы предложить обновление при закрытии программы. Выглядит не очень. А с другой стороны не нашлось более подходящую абстракцию для контроллера
    public interface IAutoUpdateController
    {
        /// <summary>
        /// The dialog call is passed in so it runs on the thread that owns the UI.
        /// </summary>
        bool SuggestUpdateOnProgramStartup(Func<ThreadSafeShowDialogParams, DialogResult> showDialogMethod);
        void SuggestUpdateOnProgramShutdown();
        /// <summary>
        /// The worker form must be set before any update is suggested on shutdown.
        /// </summary>
        void SetJobWorkerForm([NotNull] JobBackgroundWorkerForm jobForm);
    }
}
