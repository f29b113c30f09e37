/*
 * Builds an ApplicationException whose message joins a caller message with details of a document
 * check task; without a task the message ends at the caller text and its dot.
 */
using System;
using System.Text;

using KE.API.ExternDocflowServiceV2.TransportObjects;

using TelnoVik.LIT.KELite.Tools.Extensions;

namespace KE.API.ExternDocflowServiceV2
{
    public class CheckTaskException : ApplicationException
    {
        public CheckTaskException(CheckTask checkTask)
            : this("Невозможно выполнить проверку документа", checkTask)
        {
        }

        public CheckTaskException(string message, CheckTask checkTask)
            : base((message + ". " + GetTaskDescription(checkTask)).Trim())
        {
        }

        /// <summary>
        /// Returns null for a null task, adding nothing. Otherwise the error text gets a final dot,
        /// then id, state and docflow type follow, with &lt;null&gt; for missing ones; the trailing
        /// space is removed by the constructor's Trim.
        /// </summary>
        private static string GetTaskDescription(CheckTask checkTask)
        {
            if (checkTask == null)
                return null;

            var message = new StringBuilder();
            if (checkTask.ErrorMessage != null)
                message.Append(checkTask.ErrorMessage.AddFinalDot() + " ");
            message.Append($"TaskId: {checkTask.Id}, State: {checkTask.State ?? "<null>"}, DocflowType: {checkTask.DocflowType ?? "<null>"} ");
            return message.ToString();
        }
    }
}
