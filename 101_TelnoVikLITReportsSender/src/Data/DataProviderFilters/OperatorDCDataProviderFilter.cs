using System;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Data.DataProviderFilters
{
    /// <summary>Lets through only the docflows the operator added.</summary>
    public class OperatorDCDataProviderFilter : IDCDataProviderFilter
    {
        public OperatorDCDataProviderFilter([NotNull] string operatorName)
        {
            this.operatorName = operatorName ?? throw new ArgumentNullException(nameof(operatorName));
        }

        public bool DCAccepted(IDCViewDescriptor dc)
        {
            return string.Equals(dc.OperatorName, operatorName, StringComparison.CurrentCultureIgnoreCase);
        }

        private readonly string operatorName;
    }
}
