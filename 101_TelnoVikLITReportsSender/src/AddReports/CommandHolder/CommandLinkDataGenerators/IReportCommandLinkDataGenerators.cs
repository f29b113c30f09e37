namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataGenerators
{
    using KELite.Core.Tool.AddDocumentWrapping;
    using ReportsSender.Gui.CommandListBox;

    /// <summary>The link that offers to mend what the warning of adding a tax report tells of; null when there is none.</summary>
    public interface IFnsCommandLinkDataGenerator
    {
        [CanBeNull]
        CommandLinkData GenerateFor([NotNull] AddDocumentWarningException exception);
    }

    /// <summary>The link that offers to mend what the warning of adding a pension fund report tells of; null when there is none.</summary>
    public interface IPfrCommandLinkDataGenerator
    {
        [CanBeNull]
        CommandLinkData GenerateFor([NotNull] AddDocumentWarningException exception);
    }
}
