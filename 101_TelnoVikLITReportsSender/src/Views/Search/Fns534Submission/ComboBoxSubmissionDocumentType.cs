/*
 * A combo box for choosing a submission document type in search filters.
 */
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission
{
    public class ComboBoxSubmissionDocumentType : ComboBoxUserFriendly<SubmissionDocumentType>
    {
    }
}
