/*
 * Wraps a compiled XmlPropertiesCollector together with a stored gfv and a base plugin list, so
 * callers pass only the main stream, optional extra streams and per-call plugins. GetProperties
 * rewinds seekable streams, wraps each in an XmlReader, appends per-call plugins to the base ones
 * and resolves gfv before delegating to the collector. GetTreeNode passes straight through to the
 * collector's internal tree factory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using Kontur.Forms.PropertiesCollector.Common;

namespace Kontur.Forms.PropertiesCollector.Mechanics
{
    internal class DataProcessor
    {
        public DataProcessor(XmlPropertiesCollector xmlPropertiesCollector, int? gfv, List<object> plugins)
        {
            this.xmlPropertiesCollector = xmlPropertiesCollector;
            this.gfv = gfv;
            this.plugins = plugins;
        }

        public IEnumerable<IProperty> GetProperties(
            Stream fuf, string scenario = "default", int? gfv = null,
            List<Stream> additionalFiles = null)
            => GetProperties(fuf, new List<object>(), scenario, gfv, additionalFiles);

        /// <summary>
        /// The base plugins come first in the merged list, followed by the per-call ones.
        /// </summary>
        public IEnumerable<IProperty> GetProperties(
            Stream fuf, List<object> additionalPlugins, string scenario = "default", int? gfv = null,
            List<Stream> additionalFiles = null)
        {
            // Rewinding lets the same stream be read again after an earlier call; a non-seekable
            // stream is read from wherever it currently is.
            if (fuf.CanSeek)
                fuf.Seek(0, SeekOrigin.Begin);

            // Stays null rather than empty when no extra files are given, and the collector then
            // reads only the main reader.
            List<XmlReader> additionalFilesXmlReaders = null;
            if (additionalFiles != null)
            {
                additionalFilesXmlReaders = new List<XmlReader>();
                foreach (var additionalFile in additionalFiles)
                {
                    if (additionalFile.CanSeek)
                        additionalFile.Seek(0, SeekOrigin.Begin);

                    additionalFilesXmlReaders.Add(XmlReader.Create(additionalFile));
                }
            }

            var resultPlugins = plugins.Concat(additionalPlugins).ToList();

            // The per-call value wins over the stored one, which wins over 0; for example, a null
            // argument with a stored 3 gives 3.
            var gfvValue = gfv ?? this.gfv ?? 0;
            var xmlReader = XmlReader.Create(fuf);
            return xmlPropertiesCollector.GetProperties(xmlReader, resultPlugins, scenario, gfvValue, additionalFilesXmlReaders);
        }

        /// <summary>
        /// Builds the tree from the given plugins only and with gfv 0; neither the stored plugins
        /// nor the stored gfv are used here.
        /// </summary>
        public ITreeNode GetTreeNode(List<object> plugins, string scenario) =>
            xmlPropertiesCollector.GetTreeNode(plugins, scenario);

        public ITreeNode GetTreeNode(string scenario) =>
            GetTreeNode(new List<object>(), scenario);

        private readonly XmlPropertiesCollector xmlPropertiesCollector;
        private readonly int? gfv;
        private readonly List<object> plugins;
    }
}
