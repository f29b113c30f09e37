/*
 * Fluent builder that collects a rules document, gfv, plugins, a sugar preprocessor and a path
 * tokenizer, then compiles them into a DataProcessor through
 * XmlPropertiesCollector.CreateInternal. Each With method overwrites one field and returns the
 * same instance, so calls chain in any order before Build. Unset values keep their defaults: gfv
 * 0, an empty plugin list, the default sugar preprocessor and a slash path tokenizer.
 */
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Xml.Linq;

using Antlr4.Runtime.Misc;

using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path;
using Kontur.Forms.PropertiesCollector.Mechanics.Sugar;

namespace Kontur.Forms.PropertiesCollector.Mechanics
{
    internal class DataProcessorBuilder
    {
        internal DataProcessorBuilder(XDocument rulesXml) =>
            this.rulesXml = rulesXml;

        public static DataProcessorBuilder StartNew(XDocument rulesXml) =>
            new DataProcessorBuilder(rulesXml);

        public DataProcessorBuilder WithGfv(int gfv)
        {
            this.gfv = gfv;
            return this;
        }

        public DataProcessorBuilder WithPreprocessing([NotNull] ISugarPreprocessor preprocessor)
        {
            this.preprocessor = preprocessor;
            return this;
        }

        public DataProcessorBuilder WithPlugins(List<object> plugins)
        {
            this.plugins = plugins;
            return this;
        }

        public DataProcessorBuilder WithPathTokenizer(IPathTokenizer tokenizer)
        {
            this.tokenizer = tokenizer;
            return this;
        }

        /// <summary>
        /// Parses and compiles the rules again on every call; the id is handed to the compiler,
        /// while the ModuleBuilder overload compiles into the given module instead.
        /// </summary>
        public DataProcessor Build(string id)
        {
            var pc = XmlPropertiesCollector.CreateInternal(rulesXml, preprocessor, tokenizer, id);
            return new DataProcessor(pc, gfv, plugins);
        }

        public DataProcessor Build(ModuleBuilder module)
        {
            var pc = XmlPropertiesCollector.CreateInternal(rulesXml, preprocessor, tokenizer, module);
            return new DataProcessor(pc, gfv, plugins);
        }

        private readonly XDocument rulesXml;
        /// <summary>
        /// Not nullable, so a built processor always stores a gfv (0 unless WithGfv was called).
        /// </summary>
        private int gfv;
        /// <summary>
        /// The same list instance is handed to every processor built by this builder.
        /// </summary>
        private List<object> plugins = new List<object>();
        private ISugarPreprocessor preprocessor = SugarPreprocessorBuilder.Build();
        private IPathTokenizer tokenizer = new SlashPathTokenizer();
    }
}
