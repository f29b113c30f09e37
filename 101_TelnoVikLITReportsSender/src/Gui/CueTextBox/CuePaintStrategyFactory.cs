/*
 * Picks the cue-painting strategy for a TextBoxWithCue: hand drawing when visual styles are off,
 * otherwise the native banner, fed by a lambda that reads the current Cue.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.CueTextBox
{
    class CuePaintStrategyFactory
    {
        public ICuePaintStrategy Create(TextBoxWithCue textBoxWithCue)
        {
            if (!Application.RenderWithVisualStyles)
                return new OwnerDrawStrategy(textBoxWithCue);
            return new VisualStyleStrategy(textBoxWithCue, () => textBoxWithCue.Cue);
        }
    }
}
