/*
 * A disposable application that shows its form for the given arguments over a parent form.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    public interface IApplication : IDisposable
    {
        bool ShowForm(string[] args, Form parent);
    }
}
