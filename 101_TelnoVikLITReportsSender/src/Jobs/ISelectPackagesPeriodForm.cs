/*
 * Disposable modal dialog exposing two chosen DateTime values, a from bound and a to bound.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public interface ISelectPackagesPeriodForm : IDisposable
    {
        DateTime GetSelectedFromDateTime();
        DateTime GetSelectedToDateTime();
        DialogResult ShowDialog(IWin32Window owner);
    }
}
