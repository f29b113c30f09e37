/*
 * Cell text box that also reports emptiness and whether its mask is fully filled.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.TextBoxes
{
    public interface IDigitalCellTextBox : ICellTextBox
    {
        bool IsEmpty { get; }
        bool MaskIsCompleted { get; }
    }
}
