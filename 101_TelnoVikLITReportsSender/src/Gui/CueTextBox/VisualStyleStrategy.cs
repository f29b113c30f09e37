/*
 * Lets the native control draw the cue: UpdateCue sends the current cue text to the window as a
 * cue-banner message. HandleWndProc does nothing because no hand painting is needed.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.WinAPI;

namespace TelnoVik.LIT.ReportsSender.Gui.CueTextBox
{
    class VisualStyleStrategy : ICuePaintStrategy
    {
        public VisualStyleStrategy([NotNull] Control control, [NotNull] Func<string> getCue)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            if (getCue == null)
                throw new ArgumentNullException("getCue");
            this.control = control;
            this.getCue = getCue;
            // Combo boxes and edit controls use different cue-banner message numbers, so the
            // number is fixed here from the control's type.
            setCueBannerMessage = control is ComboBox ? 0x1703 : 0x1501;
        }

        public void HandleWndProc(Message message)
        {
        }

        public void UpdateCue()
        {
            // Without a handle the call is skipped; TextBoxWithCue calls UpdateCue again once its
            // handle is created.
            if (control.IsHandleCreated)
                Funcs.SendMessage(control.Handle, setCueBannerMessage, new IntPtr(0), getCue());
        }

        private readonly Control control;
        private readonly Func<string> getCue;
        private readonly int setCueBannerMessage;
    }
}
