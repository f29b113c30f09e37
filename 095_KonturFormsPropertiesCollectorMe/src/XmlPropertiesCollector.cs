/*
 * Holds a compiled tree-node factory and uses it to read properties from XML. The static Create
 * methods parse a rules document, optionally merged from named documents by Unitor, into a
 * property set and compile it into that factory. CreateInternal does the same with a given
 * preprocessor and tokenizer, compiling under an id or into a ModuleBuilder. Each GetProperties
 * call builds a fresh tree from the plugins, scenario and gfv, then collects properties from the
 * main reader followed by any extra readers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Xml;
using System.Xml.Linq;

using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path;
using Kontur.Forms.PropertiesCollector.Mechanics.Sugar;
using Kontur.Forms.PropertiesCollector.Mechanics.Union;

namespace Kontur.Forms.PropertiesCollector.Mechanics
{
    /// <summary>
    /// The factory is the only state, so one instance can serve many calls with different plugins
    /// and scenarios.
    /// </summary>
    public class XmlPropertiesCollector
    {
        public XmlPropertiesCollector(GetResult<ITreeNode> treeNodeFactory) =>
            this.treeNodeFactory = treeNodeFactory;

        /// <summary>
        /// Производит анализ данных, загруженных через <see cref="XmlReader"/>, а также
        /// получает все возможные контролы для формы.
        /// </summary>
        /// <param name="documentReader">Считыватель xml-документа.</param>
        /// <param name="scenario">Имя сценария.</param>
        /// <returns>Список контролов для формы</returns>
        public IEnumerable<IProperty> GetProperties(
            XmlReader documentReader, IEnumerable<object> plugins = null, string scenario = "default", int? gfv = null,
            List<XmlReader> additionalDocumentReaders = null)
        {
            // A new tree per call, so plugins and gfv affect only this call.
            var tree = GetTreeNode(plugins, scenario, gfv);

            // The main reader always comes first, followed by the extra readers in the order
            // given.
            var readers = new List<XmlReader> { documentReader };
            if (additionalDocumentReaders != null)
                readers.AddRange(additionalDocumentReaders);

            return tree.CollectPropertiesFrom(readers);
        }

        private ITreeNode GetTreeNode(IEnumerable<object> plugins, string scenario, int? gfv)
        {
            // Null plugins are treated as an empty list.
            var pluginsList = plugins?.ToList();
            if (pluginsList == null)
                pluginsList = new List<object>();

            var instanceProvider = new PluginInstanceProvider(pluginsList);
            // A null gfv becomes 0.
            return treeNodeFactory(instanceProvider, new GlobalContainer(gfv ?? 0), scenario);
        }

        public static XmlPropertiesCollector Create(XDocument rules, string assemblyId = null)
        {
            // Without an id a new GUID is used, so each call compiles under a distinct identifier.
            assemblyId = assemblyId ?? Guid.NewGuid().ToString();
            // Uses the default preprocessor and Compiler.Create, not a custom tokenizer.
            var parser = PropertySetParserBuilder.Build();
            var propertySet = parser.Parse(rules);
            var compiler = Compiler.Create();
            return new XmlPropertiesCollector(compiler.Compile(assemblyId, propertySet));
        }

        /// <summary>
        /// The named documents are merged first and then parsed as a single document.
        /// </summary>
        public static XmlPropertiesCollector Create(IEnumerable<NamedDocument> rules, string assemblyId = null) =>
            Create(Unitor.Unit(rules), assemblyId);

        internal static XmlPropertiesCollector CreateInternal(XDocument rulesXml, ISugarPreprocessor preprocessor, IPathTokenizer tokenizer, string id)
        {
            var propertySet = GetPropertySet(rulesXml, preprocessor);
            return new XmlPropertiesCollector(Compiler.CreateWithTokenizer(tokenizer).Compile(id, propertySet));
        }

        internal static XmlPropertiesCollector CreateInternal(XDocument rulesXml, ISugarPreprocessor preprocessor, IPathTokenizer tokenizer, ModuleBuilder module)
        {
            var propertySet = GetPropertySet(rulesXml, preprocessor);
            return new XmlPropertiesCollector(Compiler.CreateWithTokenizer(tokenizer).Compile(module, propertySet));
        }

        private static Dto.IPropertySet GetPropertySet(XDocument rulesXml, ISugarPreprocessor preprocessor) =>
            PropertySetParserBuilder.BuildInternal(preprocessor).Parse(rulesXml);

        /// <summary>
        /// Always builds with gfv 0 and passes the plugin list on as given.
        /// </summary>
        internal ITreeNode GetTreeNode(List<object> plugins, string scenario) =>
            treeNodeFactory(new PluginInstanceProvider(plugins), new GlobalContainer(0), scenario);

        private readonly GetResult<ITreeNode> treeNodeFactory;
    }
}
