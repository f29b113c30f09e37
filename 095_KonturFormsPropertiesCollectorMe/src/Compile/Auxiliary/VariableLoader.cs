/*
 * Emits IL that pushes the value of a named variable while an operation is being compiled, and
 * returns the type of that value. LoadVariable tries its sources in a fixed order: "$" service
 * variables, locals of the current function, a matching sum aggregate, custom actions, calculated
 * variables, mix fields and finally raw fields. Calculated variables are compiled into locals.
 * Only InitializeCalculatedVariables stores them in the cache, so a variable initialized that way
 * is reused rather than recompiled. InitializeIndex must run before any "$index" is loaded. The
 * lookup dictionaries are only read here; serviceVariables and the calculated-variable cache are
 * the only state this class changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrEmit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Aggr;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.Infos;
using Kontur.Forms.Flash.Utils.Emit;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary
{
    internal class VariableLoader : IVariableLoader
    {
        /// <summary>
        /// Definitions of calculated variables by name; each RootOperation is compiled on demand by
        /// CreateVariableAndCalculate.
        /// </summary>
        private readonly Dictionary<string, ICalculatedVariableInfo> calculatedVariables;
        /// <summary>
        /// Locals for "$"-prefixed names, filled only by InitializeIndex.
        /// </summary>
        private readonly Dictionary<string, GrEmit.GroboIL.Local> serviceVariables = new Dictionary<string, GrEmit.GroboIL.Local>();
        /// <summary>
        /// Cache of locals that already hold a calculated value; CreateVariableAndCalculate returns
        /// an entry from here without emitting any code.
        /// </summary>
        private readonly Dictionary<string, CompilationVarInfo> initializedCalculatedVariables = new Dictionary<string, CompilationVarInfo>();
        private readonly Dictionary<string, FieldInfo> rawVarNameToFieldInfo;
        /// <summary>
        /// Only the field, Item1, of each mix entry is used in this class.
        /// </summary>
        private readonly Dictionary<string, (FieldInfo, string)> mixVarNameToFieldInfo;
        /// <summary>
        /// For each name, every aggregate's info paired with its container; lookups select one by
        /// AggrFunc and exact Prefix.
        /// </summary>
        private readonly Dictionary<string, List<(AggrInfo, FieldsContainer)>> varNameToAggregateFieldInfos;
        /// <summary>
        /// Actions that emit their own loading code and report the result type; they take
        /// precedence over calculated, mix and raw variables of the same name.
        /// </summary>
        private readonly Dictionary<string, Func<GrEmit.GroboIL, OperationResult>> varNameToAction;
        private readonly Dictionary<string, MethodInfo> filterFunctionNameToMethodInfo;
        private readonly Dictionary<string, FieldsContainer> varNameToFieldsContainer;
        public VariableLoader(Dictionary<string, ICalculatedVariableInfo> calculatedVariables,
            Dictionary<string, FieldInfo> rawVarNameToFieldInfo,
            Dictionary<string, (FieldInfo, string)> mixVarNameToFieldInfo,
            Dictionary<string, List<(AggrInfo, FieldsContainer)>> varNameToAggregateFieldInfos,
            Dictionary<string, Func<GrEmit.GroboIL, OperationResult>> varNameToAction,
            Dictionary<string, MethodInfo> filterFunctionNameToMethodInfo,
            Dictionary<string, FieldsContainer> varNameToFieldsContainer)
        {
           this.calculatedVariables = calculatedVariables;
           this.rawVarNameToFieldInfo = rawVarNameToFieldInfo;
           this.mixVarNameToFieldInfo = mixVarNameToFieldInfo;
           this.varNameToAggregateFieldInfos = varNameToAggregateFieldInfos;
           this.varNameToAction = varNameToAction;
           this.filterFunctionNameToMethodInfo = filterFunctionNameToMethodInfo;
           this.varNameToFieldsContainer = varNameToFieldsContainer;
        }

        public OperationResult LoadVariable(string name, string operationMatch,
            IOperationCompilerFactory operationCompilerFactory, ICompilationContext context)
        {
            // Any name starting with "$" is treated as a service variable, and an unregistered one
            // throws instead of falling through to the other sources.
            if (name.StartsWith("$"))
            {
                return LoadServiceVariable(name, context).ToOperationResult();
            }

            // Locals of the function being compiled shadow every later source, including
            // aggregates and fields of the same name.
            if (context.CurrentFuncLocals != null && context.CurrentFuncLocals.ContainsKey(name))
            {
                return LoadFuncVariable(name, context).ToOperationResult();
            }  

            if (context.Prefix.Replace("/*", "") == operationMatch.Replace("/*", "") && varNameToAggregateFieldInfos.ContainsKey(name) 
                                                 && varNameToAggregateFieldInfos[name].Any(x => x.Item1.AggrFunc == "sum" && x.Item1.Prefix == operationMatch))
            {
                var aggregateInfo = varNameToAggregateFieldInfos[name].First(x => x.Item1.AggrFunc == "sum" && x.Item1.Prefix == operationMatch);
                var multiplePrefix = PathHelper.GetMultiplePrefix(aggregateInfo.Item2.VarPath);
                if (multiplePrefix.Replace("/*", "") != operationMatch.Replace("/*", ""))
                {
                    return LoadAggregate(aggregateInfo, context).ToOperationResult();
                }
            }

            if (varNameToAction.ContainsKey(name))
            {
                return varNameToAction[name](context.Il);   
            }

            if (calculatedVariables.ContainsKey(name))
            {
                return LoadCalculatedVariable(name, operationCompilerFactory, context);
            }
            
            var loadMixVariable = LoadMixVariable(name, context);
            // The mix field is tried first. LoadMixVariable returns null when the name is not a
            // mix variable, and LoadRawVariable then throws if the name is not a raw variable
            // either.
            return (loadMixVariable ?? LoadRawVariable(name, context)).ToOperationResult();

        }

        private Type LoadServiceVariable(string name, ICompilationContext context)
        {
            if (!serviceVariables.TryGetValue(name, out var local))
            {
                throw new InvalidOperationException("Не существует служебной переменной с именем " + name);
            }
            context.Il.Ldloc(local);
            return local.Type;
        }
        
        /// <summary>
        /// Each variable is stored in the cache after it is compiled. A variable that is already
        /// cached comes back from CreateVariableAndCalculate unchanged, so calling this again
        /// compiles nothing new for it.
        /// </summary>
        public void InitializeCalculatedVariables(IEnumerable<string> variableNames,
            IOperationCompilerFactory operationCompilerFactory, ICompilationContext context, IPropertySet propertySet)
        {
            // Топологическая сортировка: гарантируем, что значения которые мы получаем от наших зависимостей уже посчитаны    
            foreach (var variableName in CalculationHelper.GetAllVariablesToCalculateInTopologicalOrder(variableNames, calculatedVariables, propertySet))
            {
                initializedCalculatedVariables[variableName] = CreateVariableAndCalculate(variableName, operationCompilerFactory, context);
            }
        }

        /// <summary>
        /// Registers the local under "$index"; a later call replaces the previous local.
        /// </summary>
        public void InitializeIndex(GrEmit.GroboIL.Local index)
        {
            serviceVariables["$index"] = index;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException if the name has no aggregates, and First throws
        /// InvalidOperationException if none matches both the function and the exact prefix.
        /// </summary>
        public Type LoadAggregate(string name, string aggrFunc, string operationMatch, ICompilationContext context)
        {
            var info = varNameToAggregateFieldInfos[name]
                .First(x => x.Item1.AggrFunc == aggrFunc && x.Item1.Prefix == operationMatch);
            return LoadAggregate(info, context);
        }

        private Type LoadFuncVariable(string name, ICompilationContext context)
        {
            var currentLocal = context.CurrentFuncLocals[name];
            context.Il.Ldloc(currentLocal);
            return currentLocal.Type;
        }

        /// <summary>
        /// CreateVariableAndCalculate leaves the stack empty after its Stloc, so the local is
        /// loaded again here. Because this path does not write to the cache, an uninitialized
        /// calculated variable is recompiled into a new local each time it is loaded.
        /// </summary>
        private OperationResult LoadCalculatedVariable(string name, IOperationCompilerFactory operationCompilerFactory, ICompilationContext context)
        {
            var calculatedVarInfo = CreateVariableAndCalculate(name, operationCompilerFactory, context);

            context.Il.Ldloc(calculatedVarInfo.Local);
            return calculatedVarInfo.ResultType;
        }

        private CompilationVarInfo CreateVariableAndCalculate(string name,
            IOperationCompilerFactory operationCompilerFactory, ICompilationContext context)
        {
            if (!calculatedVariables.TryGetValue(name, out var loadedInfo))
            {
                throw new InvalidOperationException("Calculated variable '" + name + "' not found");
            }

            // A cached variable is returned as is, and the calculatedVariables check above still
            // makes an unknown name throw first.
            if (initializedCalculatedVariables.TryGetValue(name, out var initialized))
            {
                return initialized;
            }

            var resultType = operationCompilerFactory.Compile(loadedInfo.RootOperation, context);

            var il = context.Il;
            // The compiled value left on the stack is moved into a new local named after the
            // variable. ToType throws if the operation's result type is Unknown.
            var local = il.DeclareLocal(resultType.ToType(), name);
            il.Stloc(local);
            return new CompilationVarInfo(local, resultType);
        }

        /// <summary>
        /// The returned type is the CLR type of the aggregate field, which the caller converts to
        /// an OperationResult.
        /// </summary>
        private Type LoadAggregate((AggrInfo, FieldsContainer) info, ICompilationContext context)
        {
            var il = context.Il;
            var fieldInfo = info.Item1.Field;
            il.Ldarg(0);
            il.Ldfld(fieldInfo);
            return fieldInfo.FieldType;
        }

        /// <summary>
        /// Returns null rather than throwing, so that LoadVariable can fall back to the raw field.
        /// </summary>
        private Type LoadMixVariable(string name, ICompilationContext context)
        {
            var il = context.Il;
            if (!mixVarNameToFieldInfo.ContainsKey(name))
            {
                return null;
            }
            var fieldInfo = mixVarNameToFieldInfo[name].Item1;
            il.Ldarg(0);
            il.Ldfld(fieldInfo);
            return fieldInfo.FieldType;
        }

        private Type LoadRawVariable(string name, ICompilationContext context)
        {
            var il = context.Il;
            if (!rawVarNameToFieldInfo.ContainsKey(name))
            {
                throw new InvalidOperationException("Raw variable with the name '" + name + "' is not declared");
            }

            var fieldInfo = rawVarNameToFieldInfo[name];
            // Filtering applies only when the name has a container and the filter dictionary is
            // non-empty as a whole; the container's own filter list is not checked for emptiness
            // here. Otherwise the field is loaded directly.
            if (varNameToFieldsContainer.ContainsKey(name) && filterFunctionNameToMethodInfo.Any())
            {
                var container = varNameToFieldsContainer[name];
                // An unknown filter name throws KeyNotFoundException here, during compilation.
                var filterMethods = container.FilterFunctionNames.Select(x => filterFunctionNameToMethodInfo[x]).ToList();
                // When the filters fail, null (or the default of a value type) is pushed instead of the field value.
                il.EmitIfThenElse(_il =>
                    {
                        _il.EmitMethodAnds(filterMethods);
                    },
                    _ =>
                    {
                        il.Ldarg(0);
                        il.Ldfld(fieldInfo);
                    },
                    _ =>
                    {
                        // For value types, a fresh zero-initialised local supplies default(T), for
                        // example 0 for int or false for bool, so both branches leave a value of
                        // the field's type on the stack.
                        if (fieldInfo.FieldType.IsValueType)
                        {
                            var defaultLocal = il.DeclareLocal(fieldInfo.FieldType);
                            il.Ldloca(defaultLocal);
                            il.Initobj(fieldInfo.FieldType);
                            il.Ldloc(defaultLocal);
                        }
                        else
                        {
                            il.Ldnull();
                        }
                    }
                );
            }
            else
            {
                il.Ldarg(0);
                il.Ldfld(fieldInfo);
            }

            // Both branches leave a value of the field's type on the stack, so this single return
            // type holds for each of them.
            return fieldInfo.FieldType;
        }
    }
}
