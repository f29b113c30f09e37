/*
 * Shows each exception through ErrorInfoForm and rejects a null exception.
 */
using System;

using TelnoVik.LIT.KELite.Core;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class StandartErrorHandler : IErrorHandler
    {
        public void Handle(Exception exception)
        {
            if(exception == null)
                throw new ArgumentNullException("exception");
            ErrorInfoForm.ShowException(exception);
        }
    }
}
