using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    /// Shows the wait cursor on every open form for as long as any instance is alive. Instances on
    /// different threads share one counter.
    /// </summary>
    internal class WaitCursor : IDisposable
    {
        /// <summary>
        /// Turns the wait cursor off for the scope of the object even while an outer WaitCursor is
        /// active. On dispose it restores the counter.
        /// </summary>
        public class TemporatyCursorDisabler : IDisposable
        {
            public TemporatyCursorDisabler()
            {
                CursorOff();
            }

            public void Dispose()
            {
                CursorOn();
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The finalizer balances the counter when Dispose was never called. It runs on the
            /// finalizer thread.
            /// </summary>
            ~TemporatyCursorDisabler()
            {
                CursorOn();
            }
        }

        /// <summary>
        /// Счетчик состояния.
        /// 
        /// Если 0 - курсор общий
        /// Иначе - курсор был выставлен из нескольких роутин.
        /// </summary>
        private static uint cursors;

        private static readonly object syncRoot = new object();

        public WaitCursor()
        {
            CursorOn();
        }

        public void Dispose()
        {
            CursorOff();
            GC.SuppressFinalize(this);
        }

        public TemporatyCursorDisabler TempDisable()
        {
            return new TemporatyCursorDisabler();
        }

        private static void CursorOn()
        {
            lock (syncRoot)
            {
                ++cursors;
                // Only the change from 0 to 1 touches the forms. Nested instances only count.
                if (cursors == 1) // только в случае, если мы именно включаем
                {
                    Application.UseWaitCursor = true;
                    SetCursorForAllForms(Cursors.WaitCursor);
                }
            }
        }

        private static void CursorOff()
        {
            lock (syncRoot)
            {
                // The counter is unsigned. An extra CursorOff wraps it to its maximum value, and
                // the cursor will not come back on after that.
                --cursors;
                if (cursors == 0) // только в случае, если мы именно обнулили
                {
                    Application.UseWaitCursor = false;
                    SetCursorForAllForms(Cursors.Default);
                }
            }
        }

        private static void SetCursorForAllForms(Cursor cursor)
        {
            foreach (Form openForm in Application.OpenForms)
            {
                if (openForm.IsDisposed)
                    continue;
                
                var form = openForm;

                // A form created on another thread is updated through Invoke. Dispose state is
                // checked again there because the form may close before the delegate runs; a
                // delegate overtaken by a later change of the counter leaves the cursor to it.
                Invoke(form, () =>
                {
                    if (form.IsDisposed || (cursors == 0) != (cursor == Cursors.Default))
                        return;
                    form.Cursor = cursor;
                });
            }
        }

        private static void Invoke(Control form, MethodInvoker methodInvoker)
        {
            if (form.InvokeRequired)
            {
                form.BeginInvoke(methodInvoker);
            }
            else if (form.IsHandleCreated)
            {
                methodInvoker();
            }
            else
            {
                // A form whose handle is not created yet cannot be updated, so this throws. The
                // exception comes out of the WaitCursor constructor or Dispose.
                throw new ApplicationException(string.Format("Описатель окна \"{0}\" еще не создан", form.GetType()));
            }
        }

        ~WaitCursor()
        {
            CursorOff();
        }
    }
}
