namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    /// <summary>
    /// A link of a document's alternative view: its text (marked "{{...}}" where it stands in the view's text) and its
    /// tag, the prefix of what the link does with its data in braces ("__document__{id}").
    /// </summary>
    public class ViewLinkData
    {
        public ViewLinkData([CanBeNull] string text, [CanBeNull] string tag)
        {
            Text = text;
            Tag = tag;
        }

        [CanBeNull]
        public string Text { get; }

        [CanBeNull]
        public string Tag { get; }

        public override string ToString()
        {
            return Text + " -> " + Tag;
        }
    }
}
