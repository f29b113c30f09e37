/*
 * Immutable pair of a link's display text and a tag string, both fixed by the constructor.
 */
namespace TelnoVik.LIT.ReportsSender.Tools
{
    public class LinkData
    {
        #region Constructors
        public LinkData(string text, string tag)
        {
            this.Text = text;
            this.Tag = tag;
        }

        #endregion // Constructors

        #region Properties
        public string Text { get; }
        public string Tag { get; }
        #endregion // Properties
    }
}
