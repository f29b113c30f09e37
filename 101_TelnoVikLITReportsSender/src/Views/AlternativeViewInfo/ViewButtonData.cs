/*
 * Describes a single view button by its caption, caption visibility, icon and the action it fires.
 */
namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    using System.Drawing;
    using TelnoVik.LIT.ReportsSender.Images;

    public class ViewButtonData
    {
        public string Text { get; set; }

        public bool TextIsVisible { get; set; }

        public Image Image { get; set; }

        public AlternativeViewActions Action { get; set; }
    }
}
