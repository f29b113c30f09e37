/*
 * Abstract base for applications that run from arguments and a parent form; Dispose does nothing
 * unless overridden.
 */
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Tools.AcceptCommandForm;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    public abstract class Application : IApplication
    {
        public abstract bool ShowForm(string[] args, Form parent);

        public virtual void Dispose()
        {
        }
    }
}
