/*
 * Defines the contract that operation compilers emit through, and two helpers for variables. An
 * ICompilationContext holds the IL of the method being built and its module, and it loads
 * variables, regexes, globals, calls and plugin fields. Its variable and call loaders take an
 * IOperationCompilerFactory, so a variable or call whose value is itself an operation can have
 * that operation compiled into the same IL. IVariableLoader has the same variable methods plus a
 * context parameter, so a loader can emit into whichever context passes itself in.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using GrEmit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary
{
    /// <summary>
    /// What the operation compilers emit into: the IL of the method being built and the ways to
    /// load the variables, plugins, regexes, globals and functions of the property set.
    /// </summary>
    internal interface ICompilationContext
    {
        GroboIL Il { get; }
        ModuleBuilder ModuleBuilder { get; }
        string NamespacePrefix { get; }
        string Prefix { get; }
        /// <summary>
        /// A map from local names to emitted locals. Unlike the other members, it is settable, so
        /// the whole map can be replaced while compiling.
        /// </summary>
        Dictionary<string, GroboIL.Local> CurrentFuncLocals { get; set; }
        /// <summary>
        /// This overload also takes an aggregate function name for the variable. The overload below
        /// reads the variable without one.
        /// </summary>
        OperationResult LoadVariable(string name, string aggrFunc, string operationMatch, IOperationCompilerFactory operationCompilerFactory);
        OperationResult LoadVariable(string name, string operationMatch, IOperationCompilerFactory operationCompilerFactory);
        /// <summary>
        /// Takes the whole property set as well as the names, so computing a calculated variable
        /// can look up the other infos it depends on.
        /// </summary>
        void InitializeCalculatedVariables(IEnumerable<string> variableNames, IOperationCompilerFactory operationCompilerFactory, IPropertySet propertySet);
        void InitializeIndex(GroboIL.Local index);
        void LoadRegex(RegexOperation operation);
        /// <summary>
        /// Returns a Type, while LoadRegex returns nothing.
        /// </summary>
        Type LoadGlobal(string name);
        Type LoadCall(CallOperation operation, IOperationCompilerFactory operationCompilerFactory);
        FieldInfo GetPluginField(string pluginName);
    }

    internal interface IVariableLoader
    {
        OperationResult LoadVariable(string name, string operationMatch, IOperationCompilerFactory operationCompilerFactory, ICompilationContext context);
        void InitializeCalculatedVariables(IEnumerable<string> variableNames, IOperationCompilerFactory operationCompilerFactory, ICompilationContext context, IPropertySet propertySet);
        void InitializeIndex(GroboIL.Local index);
        Type LoadAggregate(string name, string aggrFunc, string operationMatch, ICompilationContext context);
    }

    internal interface IVariableAggregator
    {
        /// <summary>
        /// Maps a filter function name to the reflected method that implements it.
        /// </summary>
        Dictionary<string, MethodInfo> FilterFunctionNameToMethodInfo { get; }
        /// <summary>
        /// Works over a FieldsContainer and may compile nested operations through the factory into
        /// the given context.
        /// </summary>
        void Aggregate(FieldsContainer fieldsContainer, IOperationCompilerFactory operationCompilerFactory, ICompilationContext context);
    }
}
