/*
 * Holds the title and file-filter name a save dialog opens with; both stay settable after
 * construction.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class SaveFileDialogInfo
    {
        public SaveFileDialogInfo(string dialogTitle, string filesFilterName)
        {
            DialogTitle = dialogTitle;
            FilesFilterName = filesFilterName;
        }

        public string DialogTitle { get; set; }
        public string FilesFilterName { get; set; }
    }
}
