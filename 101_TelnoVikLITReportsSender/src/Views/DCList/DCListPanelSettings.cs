namespace TelnoVik.LIT.ReportsSender.Views.DCList
{
    /// <summary>
    /// The sizes of the list panel's parts that the main window keeps between runs: the height of
    /// the document view under the list and the width of the documents tree.
    /// </summary>
    public class DCListPanelSettings
    {
        public DCListPanelSettings(int dcViewPanelHeight, int documentTreeViewWidth)
        {
            DcViewPanelHeight = dcViewPanelHeight;
            DocumentTreeViewWidth = documentTreeViewWidth;
        }

        public int DcViewPanelHeight { get; }
        public int DocumentTreeViewWidth { get; }
    }
}
