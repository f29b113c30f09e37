using System;
using System.Drawing;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    /// The colour a control takes to show the state of its value.
    /// </summary>
    public class ControlColorEventArgs : EventArgs
    {
        public ControlColorEventArgs(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }
}
