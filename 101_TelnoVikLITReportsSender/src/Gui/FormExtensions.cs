/*
 * Positioning helpers for forms: one centers a child form over a parent, the other moves a form
 * back into a screen's working area when it is not fully inside any screen.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public static class FormExtensions
    {
        /// <summary>
        /// Manual start position keeps the computed location when the form is shown; a parent at
        /// (100, 100) sized 800×600 and a 400×300 child give (300, 250). Returns the child for
        /// chaining.
        /// </summary>
        public static Form CenterForm(this Form child, Form parent)
        {
            child.StartPosition = FormStartPosition.Manual;
            child.Location = new Point(parent.Location.X + (parent.Width - child.Width) / 2, parent.Location.Y + (parent.Height - child.Height) /2);
            return child;
        }

        /// <summary>
        ///     Перемещает форму в пределах экрана
        /// </summary>
        public static void EnsureVisibleOnScreen(this Form form)
        {
            if (IsFormFullyOnScreen(form))
                return;

            var screen = Screen.FromControl(form);

            int x = form.Left;
            Rectangle rect = screen.WorkingArea;
            // A form wider than the working area is pinned to its left edge; otherwise it shifts
            // left just enough, e.g. Left 1800, Width 400 and Right 1920 give x = 1520.
            if (form.Left < rect.Left || form.Width > rect.Width)
                x = rect.Left;
            else if (form.Left + form.Width > rect.Right)
                x = rect.Right - form.Width;


            int y = form.Top;
            if (form.Top < rect.Top || form.Height > rect.Height)
                y = rect.Top ;
            else if (form.Top + form.Height > rect.Bottom)
                y = rect.Bottom - form.Height;

            form.Location = new Point(x, y);
        }

        private static bool IsFormFullyOnScreen(Form form)
        {
            var formRectangle = new Rectangle(form.Left, form.Top, form.Width, form.Height);
            return Screen.AllScreens.Any(screen => screen.WorkingArea.Contains(formRectangle));
        }
    }
}
