using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Views
{
    /// <summary>
    /// A node of the left panel's filter tree: holds the docflows its rule accepts, counts them and the unread ones,
    /// and tells when what it holds changes.
    /// </summary>
    public abstract class Filter : IFilter
    {
        protected Filter(string title, IImageAccessor imageAccessor)
        {
            this.title = title ?? throw new ArgumentNullException(nameof(title));
            ImageAccessor = imageAccessor;
        }

        public event Action<IFilter> Changed = delegate { };

        public abstract bool Accepted(IDCViewDescriptor dc);

        /// <summary>The caption with the number of unread docflows, when there are any: "Отправлен (2)".</summary>
        public string GetTitle()
        {
            var unread = UnReadCount;
            return unread > 0 ? title + " (" + unread + ")" : title;
        }

        public string GetHeaderTitle()
        {
            return title;
        }

        public bool Contains(params IDCViewDescriptor[] newDCs)
        {
            lock (dcs)
                return newDCs.Any(dc => dcs.ContainsKey(dc.Id));
        }

        public void FilterArrayNew(IDCViewDescriptor[] newDCs)
        {
            FilterArray(newDCs);
        }

        /// <summary>Holds (or holds anew) those of the docflows its rule accepts and lets go those it no longer accepts.</summary>
        public void FilterArray(params IDCViewDescriptor[] newDCs)
        {
            var changed = false;
            lock (dcs)
            {
                foreach (var dc in newDCs)
                {
                    if (Accepted(dc))
                    {
                        dcs[dc.Id] = dc;
                        changed = true;
                    }
                    else
                    {
                        changed |= dcs.Remove(dc.Id);
                    }
                }
            }
            if (changed)
                Changed(this);
        }

        public void Remove(params IDCViewDescriptor[] removedDCs)
        {
            var changed = false;
            lock (dcs)
            {
                foreach (var dc in removedDCs)
                    changed |= dcs.Remove(dc.Id);
            }
            if (changed)
                Changed(this);
        }

        public void CleanUp()
        {
            lock (dcs)
            {
                if (dcs.Count == 0)
                    return;
                dcs.Clear();
            }
            Changed(this);
        }

        /// <summary>Whether the tree shows the node.</summary>
        public bool Visible { get; set; } = true;

        public virtual long Count
        {
            get
            {
                lock (dcs)
                    return dcs.Count;
            }
        }

        public int UnReadCount
        {
            get
            {
                lock (dcs)
                    return dcs.Values.Count(dc => !dc.IsRead);
            }
        }

        public IImageAccessor ImageAccessor { get; }

        public string Name => title;

        public ICollection<IDCViewDescriptor> DCs
        {
            get
            {
                lock (dcs)
                    return dcs.Values.ToList();
            }
        }

        public override string ToString() => GetTitle();

        private readonly string title;
        private readonly Dictionary<Guid, IDCViewDescriptor> dcs = new Dictionary<Guid, IDCViewDescriptor>();
    }
}
