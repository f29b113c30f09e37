// TelnoVik.LIT.KELite.Core.ViewDescriptors: the descriptors of the docflows the program's lists hold.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors
{
    /// <summary>The descriptors of the docflows the lists hold, one a docflow, safe to use from any thread.</summary>
    public interface IDCsStorage
    {
        IList<IDCViewDescriptor> GetAll();

        /// <summary>The descriptor of the docflow; null when it is not held.</summary>
        IDCViewDescriptor Find(Guid dcId);

        /// <summary>Puts the descriptors in place of those of the same docflows; returns those of docflows it did not hold.</summary>
        IList<IDCViewDescriptor> AddOrUpdate(IEnumerable<IDCViewDescriptor> descriptors);

        /// <summary>Takes out the descriptors of the docflows; returns those it held.</summary>
        IList<IDCViewDescriptor> Remove(IEnumerable<Guid> dcIds);

        /// <summary>Holds these descriptors only.</summary>
        void Reset(IEnumerable<IDCViewDescriptor> descriptors);
    }

    public class DCsStorage : IDCsStorage
    {
        private readonly Dictionary<Guid, IDCViewDescriptor> descriptors = new Dictionary<Guid, IDCViewDescriptor>();

        public IList<IDCViewDescriptor> GetAll()
        {
            lock (descriptors)
                return descriptors.Values.ToList();
        }

        public IDCViewDescriptor Find(Guid dcId)
        {
            lock (descriptors)
                return descriptors.TryGetValue(dcId, out var descriptor) ? descriptor : null;
        }

        public IList<IDCViewDescriptor> AddOrUpdate(IEnumerable<IDCViewDescriptor> newDescriptors)
        {
            if (newDescriptors == null) throw new ArgumentNullException(nameof(newDescriptors));
            var added = new List<IDCViewDescriptor>();
            lock (descriptors)
            {
                foreach (var descriptor in newDescriptors)
                {
                    if (!descriptors.ContainsKey(descriptor.Id))
                        added.Add(descriptor);
                    descriptors[descriptor.Id] = descriptor;
                }
            }
            return added;
        }

        public IList<IDCViewDescriptor> Remove(IEnumerable<Guid> dcIds)
        {
            if (dcIds == null) throw new ArgumentNullException(nameof(dcIds));
            var removed = new List<IDCViewDescriptor>();
            lock (descriptors)
            {
                foreach (var dcId in dcIds)
                {
                    if (descriptors.TryGetValue(dcId, out var descriptor))
                    {
                        removed.Add(descriptor);
                        descriptors.Remove(dcId);
                    }
                }
            }
            return removed;
        }

        public void Reset(IEnumerable<IDCViewDescriptor> newDescriptors)
        {
            if (newDescriptors == null) throw new ArgumentNullException(nameof(newDescriptors));
            lock (descriptors)
            {
                descriptors.Clear();
                foreach (var descriptor in newDescriptors)
                    descriptors[descriptor.Id] = descriptor;
            }
        }
    }
}
