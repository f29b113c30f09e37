/*
 * TextBox that shows a gray hint text (Cue) while empty and hands all cue painting to a strategy
 * picked once per instance by a shared factory. Every change that can alter how the cue looks
 * calls the strategy's UpdateCue: a new Cue value, gaining or losing focus, and handle creation.
 * Every window message is also passed to the strategy after normal handling.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.CueTextBox
{
    public class TextBoxWithCue : TextBox
    {
        public TextBoxWithCue()
        {
            cuePaintStrategy = cuePaintStrategyFactory.Create(this);
        }

        [NotNull]
        public string Cue
        {
            get
            {
                return cue;
            }
            set
            {
                // Null becomes empty, and an unchanged value is ignored, so setting the same cue
                // twice does not repaint.
                if (value == null)
                    value = string.Empty;
                if (!cue.Equals(value))
                {
                    cue = value;
                    cuePaintStrategy.UpdateCue();
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            cuePaintStrategy.HandleWndProc(m);
        }

        protected override void OnEnter(EventArgs e)
        {
            cuePaintStrategy.UpdateCue();
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            cuePaintStrategy.UpdateCue();
            base.OnLeave(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // The native strategy can only send its message once a handle exists, so a Cue set
            // before this point takes effect here.
            cuePaintStrategy.UpdateCue();
            base.OnHandleCreated(e);
        }

        [NotNull]
        private readonly ICuePaintStrategy cuePaintStrategy;
        [NotNull]
        private static readonly CuePaintStrategyFactory cuePaintStrategyFactory = new CuePaintStrategyFactory();
        [NotNull]
        private string cue = string.Empty;
    }
}
