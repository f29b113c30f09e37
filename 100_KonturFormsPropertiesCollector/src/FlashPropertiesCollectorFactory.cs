/*
 * Builds collectors for flash mode. GetCollector first fetches or builds an XmlPropertiesCollector
 * for the form, cached under the joined names of its props resources, and then wraps it. A stat
 * form for which IsBuhStatActualForm is false, requested as Fuf, gets a
 * FlashXmlPropertiesCollector that reads through StatXmlReader; every other request gets the
 * payments-aware inner collector. The cache is shared across calls and emptied whenever the
 * resource provider raises OnUpdate, so the next request reloads the resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PropertiesCollector.Payments;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Exceptions;
using Kontur.Forms.PropertiesCollector.Base;
using Kontur.Forms.PropertiesCollector.Mechanics;
using Kontur.Forms.PropertiesCollector.Mechanics.Union;
using Vostok.Logging.Abstractions;
using Kontur.FormsClassification.Trash;

namespace Kontur.Forms.PropertiesCollector
{
    public class FlashPropertiesCollectorFactory : IFlashPropertiesCollectorFactory
    {
        private readonly IPropertiesCollectorResourceProvider resourceProvider;
        private readonly ILog log;
        /// <summary>
        /// Maps the '|'-joined resource names to a built XmlPropertiesCollector. Writes happen only
        /// under cacheLock.
        /// </summary>
        private readonly Hashtable xmlPropertiesCollectorCache = new Hashtable();
        private readonly object cacheLock = new object();

        public FlashPropertiesCollectorFactory(IPropertiesCollectorResourceProvider resourceProvider, ILog log)
        {
            this.resourceProvider = resourceProvider;
            // Ties the cache's lifetime to the provider: after any OnUpdate, previously built
            // collectors are dropped.
            this.resourceProvider.OnUpdate += ClearCache;
            this.log = log;
        }

        public IPropertiesCollector GetCollector(int gfv, IClassificationSnapshot classificationSnapshot, PresentationType presentation, string scenario)
        {
            var pc = GetOrCreateXmlPropertiesCollector(gfv, classificationSnapshot);

            // The classification snapshot is the only plugin given to either collector.
            var plugins = new List<object> {classificationSnapshot};

            // This branch is taken only when Fuf was requested, so passing Fuf explicitly matches
            // the caller's request.
            if (NeedStatPreload(gfv, classificationSnapshot, presentation))
            {
                return new FlashXmlPropertiesCollector(pc, plugins, gfv, scenario, PresentationType.Fuf, s => new StatXmlReader(s));
            }
            return new PropertiesCollector.Payments.FlashPropertiesCollectorForInnerWithPayments(pc, plugins, gfv, classificationSnapshot, scenario, log);
        }

        private bool NeedStatPreload(int gfv, IClassificationSnapshot classificationSnapshot, PresentationType presentation)
        {
            var trash = classificationSnapshot.ClassificationTrash;
            return presentation == PresentationType.Fuf && trash.IsStatForm(gfv) && !trash.IsBuhStatActualForm(gfv);
        }

        private XmlPropertiesCollector GetOrCreateXmlPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
        {
            // Reads the form's props-set property, expands it into the props items of that custom
            // set, and takes each item's name attribute. The order of this list shapes the cache
            // key.
            var propertiesSet = classificationSnapshot.Classification.Forms[gfv].Properties["props-set"];
            var propsList = classificationSnapshot.FormatProperties.GetCustomSetItems("props", propertiesSet)
                .Select(item => item.Attributes["name"]).ToList();

            // For example, items named a.xml and b.xml give the key 'a.xml|b.xml'. The same names
            // in the other order produce a separate entry.
            var propsUnion = string.Join("|", propsList);
            var pc = (XmlPropertiesCollector) xmlPropertiesCollectorCache[propsUnion];
            // The first read happens outside the lock, and a miss repeats the lookup inside it.
            // Two threads racing on one key therefore build the collector once, and later callers
            // skip locking.
            if (pc == null)
            {
                lock (cacheLock)
                {
                    pc = (XmlPropertiesCollector)xmlPropertiesCollectorCache[propsUnion];
                    if (pc == null)
                    {
                        // Every named resource is loaded through the provider. If the props list
                        // has no items, FlashResourcesNotFoundException is thrown with the joined
                        // names as its message.
                        var propsDocuments = propsList.Select(resourceProvider.Get).ToList();
                        if (!propsDocuments.Any())
                        {
                            throw new FlashResourcesNotFoundException(propsUnion);
                        }
                        // gfv is passed as its decimal string.
                        pc = XmlPropertiesCollector.Create(propsDocuments, gfv.ToString());
                        xmlPropertiesCollectorCache[propsUnion] = pc;
                    }
                }
            }
            return pc;
        }

        /// <summary>
        /// Takes the same lock so a clear cannot interleave with a build-and-store in
        /// GetOrCreateXmlPropertiesCollector.
        /// </summary>
        private void ClearCache()
        {
            lock (cacheLock)
            {
                xmlPropertiesCollectorCache.Clear();
            }
        }
    }

    public class FlashResourcesNotFoundException : Exception
    {
        public FlashResourcesNotFoundException(string msg) : base(msg)
        {
        }
    }
}
