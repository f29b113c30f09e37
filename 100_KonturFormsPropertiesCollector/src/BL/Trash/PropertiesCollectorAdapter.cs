/*
 * Wraps a legacy IHlPropertiesCollector so it can be used as an IPropertiesCollector. The
 * constructor records the wrapped object's runtime type and maps its legacy presentation type
 * once. GetProperties gives the main stream to the legacy collector and lazily turns the
 * NameValueCollection it returns into Property objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector;

namespace Kontur.Forms.PropertiesCollector.BL.Trash
{
    internal class PropertiesCollectorAdapter : IPropertiesCollector
    {
        private readonly IHlPropertiesCollector hlPropertiesCollector;

        public PropertiesCollectorAdapter(IHlPropertiesCollector hlPropertiesCollector)
        {
            this.hlPropertiesCollector = hlPropertiesCollector;
            // This is the concrete runtime type of the wrapped collector, not the interface type.
            UnderlineType = hlPropertiesCollector.GetType();
            Type = ConvertPresentationType(this.hlPropertiesCollector.Type);
        }

        public Type UnderlineType { get; }

        public PresentationType Type { get; }

        /// <summary>
        /// additionalFiles is accepted to satisfy the interface but is not handed to the legacy
        /// collector, so only file is read.
        /// </summary>
        public IEnumerable<IProperty> GetProperties(Stream file, List<Stream> additionalFiles = null)
        {
            return EnumerateAsIProperties(hlPropertiesCollector.GetProperties(file));
        }

        /// <summary>
        /// An iterator: nothing is converted until the caller enumerates. Each key yields one
        /// Property holding what the collection's indexer returns, and several values stored under
        /// one key come back comma-joined.
        /// </summary>
        private static IEnumerable<IProperty> EnumerateAsIProperties(NameValueCollection nvcOfProps)
        {
            foreach (var key in nvcOfProps.Keys)
                yield return new Property((string) key, nvcOfProps[(string) key]);
        }

        /// <summary>
        /// Maps the legacy enum to PresentationType member by member. Any other value throws, so
        /// the constructor fails for a collector whose type is not mapped.
        /// </summary>
        private static PresentationType ConvertPresentationType(LegacyPresentationType type)
        {
            switch (type)
            {
                case LegacyPresentationType.InnerFuf: return PresentationType.InnerFuf;
                case LegacyPresentationType.Fuf: return PresentationType.Fuf;
                default:
                    throw new InvalidOperationException($@"Unknown value: {nameof(type)} = {type}");
            }
        }
    }
}
