/*
 * Contract for a sink that receives exceptions; callers must pass a non-null exception.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface IErrorHandler
    {
        void Handle([NotNull] Exception exception);
    }
}
