/*
 * Returns the IDCDataProviderFilter, the same type that IDCDataProvider.DataFilter exposes.
 */
using TelnoVik.LIT.ReportsSender.Data.DataProviderFilters;

namespace TelnoVik.LIT.ReportsSender.Data
{
    public interface IDCDataProviderFilterFactory
    {
        IDCDataProviderFilter GetDataFilter();
    }
}
