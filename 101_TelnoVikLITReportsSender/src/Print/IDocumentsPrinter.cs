/*
 * Prints either a single document representation or a list of DCs, each call parented to a given
 * window.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;

namespace TelnoVik.LIT.ReportsSender.Print
{
    public interface IDocumentsPrinter
    {
        void Print(IWin32Window parentForm, IDocumentGuiRepresentation documentGuiRepresentation);
        void Print(IWin32Window parentForm, IList<IDC> dcs);
    }
}
