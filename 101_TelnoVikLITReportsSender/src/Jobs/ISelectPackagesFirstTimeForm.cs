/*
 * Disposable modal dialog whose GetResult returns a SelectedPackageFirstTimeResult, and ShowDialog
 * takes an owner window.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public interface ISelectPackagesFirstTimeForm : IDisposable
    {
        SelectedPackageFirstTimeResult GetResult();
        DialogResult ShowDialog(IWin32Window owner);
    }
}
