/*
 * Template for user commands. Execute logs the action's type and text, times ExecuteInternal under
 * a performance logger named after the text, and catches any exception. A caught exception is
 * logged and shown in an error dialog over the active form, so failures never reach the caller.
 */
using System;
using System.Windows.Forms;

using log4net;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Tool;

namespace TelnoVik.LIT.ReportsSender.Common.Action
{
    public abstract class ActionBase
    {
        public abstract string Text { get; set; }

        protected abstract void ExecuteInternal();

        public void Execute()
        {
            try
            {
                log.Info($"[{GetType().FullName}] {Text}");
                using (Performance.Logger("Action").Logger(Text).Measure())
                    ExecuteInternal();
            }
            catch (Exception exc)
            {
                var message = "Ошибка при выполнении действия \"" + Text + "\"";
                log.Error(message, exc);
                ErrorInfoForm.ShowException(message, exc, Form.ActiveForm);
            }
        }

        private static readonly ILog log = LogManager.GetLogger("Command");
    }
}
