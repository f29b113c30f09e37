/*
 * Database-name picking form, a window as well, that refreshes its list view from KELiteDbInfo
 * entries and exposes the selected one.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Configurator;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    public interface ISelectDbNameForm : IWithCommandForm<IList<KELiteDbInfo>>, IWin32Window
    {
        void UpdateListView(IList<KELiteDbInfo> keLiteDbInfos);
        KELiteDbInfo SelectedDbInfo { get; }
    }
}
