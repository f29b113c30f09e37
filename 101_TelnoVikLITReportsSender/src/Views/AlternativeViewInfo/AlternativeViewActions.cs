/*
 * Names the actions an alternative document view can trigger, with None as the zero default, and
 * declares handler delegates for its button and link click events.
 */
namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    public enum AlternativeViewActions
    {
        None,
        SaveDocument,
        OpenDocument,
        PrintDocument,
        ReloadUnreceivedDocument,
        ReceivePrintedForms,
        RequestPrintedForm,
        RetrieveCheckResults
    }

    public delegate void AlternativeViewButtonClickedEventHandler(object sender, AlternativeViewButtonClickedEventArgs e);

    public delegate void AlternativeViewLinkClickedEventHandler(object sender, AlternativeViewLinkClickedEventArgs e);
}
