/*
 * Emitters that each build one type into a shared ModuleBuilder. Their parameters form a chain.
 * The visited tree node type feeds the context and stateless node emitters. Per-scenario
 * compilation results feed the startup emitter. Startup types keyed by id feed the mega startup
 * emitter, whose type feeds the bundle emitter.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters
{
    internal interface IStartupTypeEmitter
    {
        Type Emit(ModuleBuilder module, List<InternalCompilationResult> compilationResults, string namespacePrefix);
    }

    internal interface IMegaStartupTypeEmitter
    {
        Type Emit(ModuleBuilder module, Dictionary<string, (Type startupType, List<int> gfvs)> idToStartupTypeAndGfvs);
    }

    internal interface IXmlPropertiesCollectorBundleEmitter
    {
        Type Emit(ModuleBuilder module, Type megaStartupType);
    }

    internal interface IVisitedTreeNodeTypeEmitter
    {
        Type Emit(ModuleBuilder module, IEnumerable<string> usedPaths, string namespacePrefix);
    }

    internal interface IContextTypeEmitter
    {
        ContextTypeInfo Emit(ModuleBuilder module, IPropertySet propertySet, Type visitedTreeNodeType, string namespacePrefix);
    }

    internal interface IStatelessTreeNodeTypeEmitter
    {
        /// <summary>
        /// Emits the type for a single CompileTreeNode, so a tree is compiled one node at a time.
        /// </summary>
        Type Emit(ModuleBuilder module, ContextTypeInfo contextTypeInfo, Type visitedTreeNodeType, CompileTreeNode compileTreeNode, bool forcedExecute, string namespacePrefix);
    }
}
