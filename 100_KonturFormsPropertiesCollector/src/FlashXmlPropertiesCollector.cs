/*
 * Runs a shared XmlPropertiesCollector over one main XML stream and optional extra streams, then
 * lets an optional IPostprocessStrategy filter or reshape the result. Each stream is rewound when
 * it can seek, then opened with the injected reader factory or, if none was given, a default
 * XmlReader. The collector, plugins, gfv and scenario are fixed at construction and passed
 * unchanged on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Mechanics;

namespace Kontur.Forms.PropertiesCollector
{
    public class FlashXmlPropertiesCollector : IPropertiesCollector
    {
        private readonly XmlPropertiesCollector xmlPropertiesCollector;
        private readonly List<object> plugins;
        private readonly int gfv;
        private readonly string scenario;
        /// <summary>
        /// Optional, so callers can supply a different reader such as StatXmlReader. Null means
        /// XmlReader.Create is used.
        /// </summary>
        private readonly Func<Stream, XmlReader> createXmlReader;
        private readonly IPostprocessStrategy postprocessStrategy;

        public FlashXmlPropertiesCollector(XmlPropertiesCollector xmlPropertiesCollector, 
            List<object> plugins, int gfv, string scenario, 
            PresentationType presentationType, Func<Stream, XmlReader> createXmlReader = null, IPostprocessStrategy postprocessStrategy = null)
        {
            this.xmlPropertiesCollector = xmlPropertiesCollector;
            this.plugins = plugins;
            this.gfv = gfv;
            this.scenario = scenario;
            Type = presentationType;
            this.createXmlReader = createXmlReader;
            this.postprocessStrategy = postprocessStrategy;
        }

        /// <summary>
        /// ToList materializes the result here, so the strategy runs once and the caller gets a
        /// finished list even if the strategy is lazy.
        /// </summary>
        public IEnumerable<IProperty> GetProperties(Stream file, List<Stream> additionalFiles = null)
        {
            var reader = CreateXmlReader(file);
            // Null additional files stay null rather than becoming an empty list, and each extra
            // stream gets its own reader.
            var additionalReaders = additionalFiles != null ? additionalFiles.Select(CreateXmlReader).ToList() : null;
            var originProperties = CollectProperties(reader, additionalReaders);

            return PostprocessProperties(originProperties).ToList();
        }

        public PresentationType Type { get; }

        private XmlReader CreateXmlReader(Stream file)
        {
            // Rewinding lets a stream that was already read be read again from the start. A
            // non-seekable stream is read from its current position.
            if (file.CanSeek)
            {
                file.Seek(0, SeekOrigin.Begin);
            }
            if (createXmlReader == null)
            {
                return XmlReader.Create(file);
            }
            return createXmlReader(file);
        }

        private IEnumerable<IProperty> CollectProperties(XmlReader reader, List<XmlReader> readers = null)
        {
            return xmlPropertiesCollector.GetProperties(reader, plugins, scenario, gfv, readers);
        }

        private IEnumerable<IProperty> PostprocessProperties(IEnumerable<IProperty> properties)
        {
            // Without a strategy, the collected properties pass through untouched.
            return postprocessStrategy != null ? postprocessStrategy.Process(properties) : properties;
        }
    }
}
