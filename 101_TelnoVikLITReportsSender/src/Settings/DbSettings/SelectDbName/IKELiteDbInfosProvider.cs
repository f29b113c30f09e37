/*
 * Single call returning a list of KELiteDbInfo entries.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    public interface IKELiteDbInfosProvider
    {
        IList<KELiteDbInfo> GetKELiteDbInfos();
    }
}
