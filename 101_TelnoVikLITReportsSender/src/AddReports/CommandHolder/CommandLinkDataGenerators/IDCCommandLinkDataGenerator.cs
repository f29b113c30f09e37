/*
 * Builds command link data for an add-document warning exception; the exception is required and
 * the result may be null.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataGenerators
{
    public interface IDCCommandLinkDataGenerator
    {
        [CanBeNull]
        CommandLinkData GenerateFor([NotNull] AddDocumentWarningException exception);
    }
}
