/*
 * Returns the integer index for a given Image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public interface IImageCollectionExtended
    {
        int GetImageIndex(Image image);
    }
}
