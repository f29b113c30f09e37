/*
 * Filter over DC view descriptors: titles and name, membership tests, batch filtering and removal,
 * cleanup, counters, visibility, an image accessor and the current descriptor collection; Changed
 * passes the filter itself to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Views
{
    public interface IFilter
    {
        event Action<IFilter> Changed;

        string GetTitle();

        string GetHeaderTitle();

        [SuppressMessage("Microsoft.Design", "CA1062:Проверять аргументы или открытые методы на действительность")]
        bool Contains(params IDCViewDescriptor[] newDCs);

        /// <summary>
        /// Takes a plain array where FilterArray takes params, so only FilterArray can be called
        /// with individual descriptors.
        /// </summary>
        void FilterArrayNew(IDCViewDescriptor[] newDCs);
        void FilterArray(params IDCViewDescriptor[] newDCs);

        void Remove(params IDCViewDescriptor[] removedDCs);
        bool Accepted(IDCViewDescriptor dc);

        void CleanUp();

        bool Visible { get; }

        long Count { get; }
        int UnReadCount { get; }

        IImageAccessor ImageAccessor { get; }

        string Name { get; }

        ICollection<IDCViewDescriptor> DCs { get; }
    }
}
