/*
 * Creates an exception handler selector bound to a core instance and the full account list.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers
{
    public interface IAddDocumentExceptionHandlerSelectorFactory
    {
        [NotNull]
        IAddDocumentExceptionHandlerSelector Create([NotNull] IKELiteCore keLiteCore, [NotNull] IAccount[] accounts);
    }
}
