using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Gui.CueTextBox;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    /// Combo box that shows a grey hint (CueText) while it is empty and not focused. With visual
    /// styles the system draws the hint; without them it is painted over the edit area after the
    /// box has painted itself.
    /// </summary>
    public class CueComboBox : ComboBox
    {
        public CueComboBox()
        {
            if (Application.RenderWithVisualStyles)
                visualStyleStrategy = new VisualStyleStrategy(this, () => cueText);
        }

        /// <summary>
        /// Null is stored as empty.
        /// </summary>
        [NotNull]
        public string CueText
        {
            get { return cueText; }
            set
            {
                value = value ?? string.Empty;
                if (cueText == value)
                    return;
                cueText = value;
                UpdateCue();
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && visualStyleStrategy == null && NeedDrawCue)
                DrawCue();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateCue();
        }

        protected override void OnEnter(EventArgs e)
        {
            UpdateCue();
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            UpdateCue();
            base.OnLeave(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            UpdateCue();
            base.OnTextChanged(e);
        }

        private bool NeedDrawCue => string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(cueText) && !Focused;

        private void UpdateCue()
        {
            if (visualStyleStrategy != null)
                visualStyleStrategy.UpdateCue();
            else
                Invalidate(true);
        }

        /// <summary>
        /// Paints over the edit area only, leaving the border and the drop-down button as drawn.
        /// </summary>
        private void DrawCue()
        {
            var area = ClientRectangle;
            area.Inflate(-2, -2);
            area.Width -= SystemInformation.VerticalScrollBarWidth;
            if (area.Width <= 0 || area.Height <= 0)
                return;
            using (var graphics = CreateGraphics())
            using (var background = new SolidBrush(Enabled ? BackColor : SystemColors.Control))
            {
                graphics.FillRectangle(background, area);
                TextRenderer.DrawText(graphics, cueText, Font, area, SystemColors.GrayText,
                                      TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        private const int WM_PAINT = 0xF;
        private readonly VisualStyleStrategy visualStyleStrategy;
        private string cueText = string.Empty;
    }
}
