/*
 * Ties the command-running form base to results that are lists of database info entries, giving
 * the select-database form a non-generic base class.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.ReportsSender.Configurator;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    public class SelectDbNameFormBase : WithCommandForm<IList<KELiteDbInfo>>
    {
    }
}
