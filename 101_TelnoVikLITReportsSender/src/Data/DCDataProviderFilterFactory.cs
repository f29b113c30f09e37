/*
 * Builds the optional filter that data providers use to restrict document circulations: an
 * operator filter when the settings ask for it and name a current operator, otherwise null.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.ReportsSender.Data.DataProviderFilters;

namespace TelnoVik.LIT.ReportsSender.Data
{
    public class DCDataProviderFilterFactory : IDCDataProviderFilterFactory
    {
        private readonly IOperatorsSettingsProvider operatorsSettingsProvider;

        public DCDataProviderFilterFactory(IOperatorsSettingsProvider operatorsSettingsProvider)
        {
            this.operatorsSettingsProvider = operatorsSettingsProvider;
        }

        [CanBeNull]
        public IDCDataProviderFilter GetDataFilter()
        {
            if(operatorsSettingsProvider != null)
            {
                OperatorsSettings settings = operatorsSettingsProvider.Settings;

                // A null settings provider, the flag turned off, or an empty operator name all
                // fall through to null, which IsAccepted treats as accepting everything.
                if(settings.ShowDCsOnlyFromCurrentOperator && !string.IsNullOrEmpty(settings.CurrentOperator))
                {
                    return new OperatorDCDataProviderFilter(settings.CurrentOperator);
                }
            }
            return null;
        }
    }
}
