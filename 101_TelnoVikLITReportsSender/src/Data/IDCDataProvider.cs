/*
 * Contract marked InstanceIsThreadSafe: its events report a rebuild and removed, added or changed
 * descriptor lists, GetDCDescriptors returns the current list, and DataFilter exposes the filter
 * in use.
 */
using System;
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools.InformationAttributes;
using TelnoVik.LIT.ReportsSender.Data.DataProviderFilters;

namespace TelnoVik.LIT.ReportsSender.Data
{
    /// <summary>
    ///     Клиентский кэш списка документов.
    ///     Формирует и отслеживает метаинформацию о документах.
    /// </summary>
    [InstanceIsThreadSafe]
    public interface IDCDataProvider
    {
        /// <summary>
        /// Rebuilded passes a descriptor list like the next three events; DCsChanged also passes a
        /// DCChangeInfo.
        /// </summary>
        event Action<IList<IDCViewDescriptor>> Rebuilded;
        event Action<IList<IDCViewDescriptor>> DCsRemoved;
        event Action<IList<IDCViewDescriptor>> DCsAdded;
        event Action<IList<IDCViewDescriptor>, DCChangeInfo> DCsChanged;
        /// <summary>
        /// Activated passes the provider itself, so one handler can serve several providers.
        /// </summary>
        event Action<IDCDataProvider> Activated;

        IList<IDCViewDescriptor> GetDCDescriptors();
        IDCDataProviderFilter DataFilter { get; }
    }
}
