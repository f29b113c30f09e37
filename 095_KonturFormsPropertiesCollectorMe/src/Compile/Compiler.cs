/*
 * Compiles property sets into dynamically emitted types and returns delegates that build tree
 * nodes at run time. For one set, a fresh collectible module is prepared and a visited-node type
 * is emitted from the set's used paths. Each scenario then gets its own context type and a tree of
 * stateless node types, and a startup type ties the scenarios together. For many sets, each set is
 * emitted the same way under its own random namespace in one shared module, and a mega startup
 * type and a bundle type are emitted over the results. Each returned delegate reaches the emitted
 * static Start method by reflection on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using Antlr4.Runtime;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Aggr;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile
{
    /// <summary>
    /// Emitters and the tree builder are set once in the constructor and never replaced.
    /// </summary>
    internal class Compiler : CompilerBase, ICompiler
    {
        private readonly IStartupTypeEmitter startupTypeEmitter;
        private readonly IMegaStartupTypeEmitter megaStartupTypeEmitter;
        private readonly IXmlPropertiesCollectorBundleEmitter xmlPropertiesCollectorBundleEmitter;
        
        private readonly IVisitedTreeNodeTypeEmitter visitedTreeNodeTypeEmitter;
        private readonly IContextTypeEmitter contextTypeEmitter;
        private readonly IStatelessTreeNodeTypeEmitter statelessTreeNodeTypeEmitter;

        private readonly ICompileTreeBuilder compileTreeBuilder;

        /// <summary>
        /// Private, so callers go through Create, CreateForBushes or CreateWithTokenizer.
        /// </summary>
        private Compiler(
            IStartupTypeEmitter startupTypeEmitter,
            IMegaStartupTypeEmitter megaStartupTypeEmitter,
            IXmlPropertiesCollectorBundleEmitter xmlPropertiesCollectorBundleEmitter,
            IVisitedTreeNodeTypeEmitter visitedTreeNodeTypeEmitter,
            IContextTypeEmitter contextTypeEmitter,
            IStatelessTreeNodeTypeEmitter statelessTreeNodeTypeEmitter,
            ICompileTreeBuilder compileTreeBuilder)
        {
            this.startupTypeEmitter = startupTypeEmitter;
            this.megaStartupTypeEmitter = megaStartupTypeEmitter;
            this.xmlPropertiesCollectorBundleEmitter = xmlPropertiesCollectorBundleEmitter;
            this.visitedTreeNodeTypeEmitter = visitedTreeNodeTypeEmitter;
            this.contextTypeEmitter = contextTypeEmitter;
            this.statelessTreeNodeTypeEmitter = statelessTreeNodeTypeEmitter;
            this.compileTreeBuilder = compileTreeBuilder;
        }

        /// <summary>
        /// Each call prepares a new dynamic assembly, so compiling the same id twice yields two
        /// separate assemblies.
        /// </summary>
        public GetResult<ITreeNode> Compile(string id, IPropertySet propertySet)
        {
            var module = PrepareAssembly(id);

            return Compile(module, propertySet);
        }

        public static Compiler Create()
        {
            // CreateForBushes differs from this only in using LongNamePathTokenizer.
            return CreateWithTokenizer(new SlashPathTokenizer());
        }

        public static Compiler CreateForBushes()
        {
            return CreateWithTokenizer(new LongNamePathTokenizer());
        }

        public static Compiler CreateWithTokenizer(IPathTokenizer tokenizer)
        {
            // One tokenizer instance is shared by the visited-node emitter, the context emitter
            // and the tree builder, so all three split paths the same way.
            return new Compiler(
                new StartupTypeEmitter(),
                new MegaStartupTypeEmitter(),
                new XmlPropertiesCollectorBundleEmitter(),
                new VisitedTreeNodeTypeEmitter(tokenizer),
                new ContextTypeEmitter(new OperationCompilerFactory(), new AggrFuncFactory(), tokenizer),
                new StatelessTreeNodeTypeEmitter(),
                new CompileTreeBuilder(tokenizer));
        }


        /// <summary>
        /// Compiles many property sets into one assembly; each value pairs a set with its list of
        /// ints, which is handed on unchanged to the mega startup emitter.
        /// </summary>
        internal GetTreeNodeByGfv Compile(string asmId, Dictionary<string, (IPropertySet, List<int>)> idToPropertySetAndGfvs)
        {
            var module = PrepareAssembly(asmId);

            return Compile(module, idToPropertySetAndGfvs);
        }

        public GetResult<ITreeNode> Compile(ModuleBuilder module, IPropertySet propertySet)
        {
            var startupType = Emit(propertySet, module);

            // Start is looked up on every invocation; if the emitted type has no Start method, the
            // delegate returns null instead of throwing.
            var getTreeNode = new GetResult<ITreeNode>((provider, globalContainer, scenario) =>
                (ITreeNode) startupType.GetMethod("Start")
                    ?.Invoke(null, new object[] {provider, globalContainer, scenario}));

            return getTreeNode;
        }

        internal GetTreeNodeByGfv Compile(ModuleBuilder module, Dictionary<string, (IPropertySet, List<int>)> idToPropertySetAndGfvs)
        {
            var megaStartupType = Emit(idToPropertySetAndGfvs, module);

            // The classification snapshot is wrapped as the only instance of a new
            // PluginInstanceProvider on each call, and gfv goes first, ahead of the provider.
            var getTreeNode = new GetTreeNodeByGfv((gfv, classificationSnapshot, globalContainer, scenario) =>
                (ITreeNode) megaStartupType.GetMethod("Start")?.Invoke(
                    null, 
                    new object[] {gfv, new PluginInstanceProvider(new List<object>{ classificationSnapshot }), globalContainer, scenario}));

            return getTreeNode;
        }
        
        private Type Emit(
            Dictionary<string, (IPropertySet, List<int>)> idToPropertySetAndGfvs, 
            ModuleBuilder module)
        {
            // Each set gets a fresh Guid as its namespace prefix so that its emitted types cannot
            // collide with another set's in the shared module; keys and int lists carry over
            // unchanged.
            var parsed = idToPropertySetAndGfvs.ToDictionary(
                kvp => kvp.Key, 
                kvp => (Emit(kvp.Value.Item1, module, Guid.NewGuid().ToString()), kvp.Value.Item2));

            var megaStartupType = megaStartupTypeEmitter.Emit(module, parsed);

            // Runs after the mega startup type exists, because the bundle emitter takes that type
            // as input.
            xmlPropertiesCollectorBundleEmitter.Emit(module, megaStartupType);

            return megaStartupType;
        } 

        /// <summary>
        /// Single-set compiles use the default prefix "_", and scenario types nest under it, so
        /// scenario Main lands in "_.Main".
        /// </summary>
        private Type Emit(IPropertySet propertySet, ModuleBuilder module, string namespacePrefix = "_")
        {
            // The visited-node type is emitted once per set from all of its used paths and is
            // shared by every scenario's types.
            var visitedTreeNodeType = visitedTreeNodeTypeEmitter.Emit(module, propertySet.GetUsedPaths(), namespacePrefix);

            var parsed = propertySet.SplitByScenarios()
                .Select(x => new InternalCompilationResult(x.scenario, CompileInternal(x.propertySet, module, visitedTreeNodeType, $"{namespacePrefix}.{x.scenario}")))
                .ToList();

            return startupTypeEmitter.Emit(module, parsed, namespacePrefix);
        }

        /// <summary>
        /// Emits one scenario: first its context type, then a compile tree over the paths it uses,
        /// then stateless node types for that tree. Returns the root node's type.
        /// </summary>
        private Type CompileInternal(IPropertySet propertySet, ModuleBuilder module, Type visitedTreeNodeType, string namespacePrefix)
        {
            var contextTypeInfo = contextTypeEmitter.Emit(module, propertySet, visitedTreeNodeType, namespacePrefix);

            var paths = propertySet.GetUsedPaths().ToArray();

            var node = compileTreeBuilder.Build(paths);

            // True only when the scenario uses no paths; the same flag is passed to every node
            // emitted for it.
            var forcedExecute = !paths.Any();
            
            return EmitStatelessTreeNodes(module, contextTypeInfo, visitedTreeNodeType, node, forcedExecute, namespacePrefix);
        }

        /// <summary>
        /// Post-order recursion: each child's type is emitted and stored in its StatelessNodeType
        /// before the parent is emitted, so the parent's emitter can use its children's types. The
        /// root's type is the return value.
        /// </summary>
        private Type EmitStatelessTreeNodes(
            ModuleBuilder module,
            Emitters.Dto.ContextTypeInfo contextTypeInfo,
            Type visitedTreeNodeType,
            CompileTreeNode node,
            bool forcedExecute,
            string prefix)
        {
            foreach (var kvp in node.Children)
            {
                var childNode = kvp.Value;
                childNode.StatelessNodeType = EmitStatelessTreeNodes(module, contextTypeInfo, visitedTreeNodeType, childNode, forcedExecute, prefix);
            }

            return statelessTreeNodeTypeEmitter.Emit(module, contextTypeInfo, visitedTreeNodeType, node, forcedExecute, prefix);
        }
    }
}
