/*
 * Gives the operation compilers one object for emitting the IL that loads values inside a
 * generated context method. Create flattens the repeated-element infos into maps keyed by name and
 * passes them to a VariableLoader, which emits variable and aggregate loads. The context itself
 * emits regex, plugin, global and inline function-call loads on the shared GroboIL.
 * CurrentFuncLocals holds the parameter locals of the function body being inlined. It is swapped
 * around each call, so nested calls bind parameter names to their own locals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using GrEmit;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary
{
    /// <summary>
    /// The compilation context of one emitted method of the context type: variables load from
    /// its fields (through the variable loader), plugins and regexes from their fields, globals
    /// from the global container, and the functions of the set are compiled inline.
    /// </summary>
    internal class CompilationContext : ICompilationContext
    {
        /// <summary>
        /// Variable and aggregate loads, calculated-variable setup and the index all go through
        /// this loader.
        /// </summary>
        private readonly IVariableLoader variableLoader;
        private readonly IPropertySet propertySet;
        /// <summary>
        /// These map a plugin name and a regex pattern text to fields. A lookup of an undeclared
        /// key throws InvalidOperationException.
        /// </summary>
        private readonly Dictionary<string, FieldInfo> pluginToFieldInfo;
        private readonly Dictionary<string, FieldInfo> patternToRegexField;

        private CompilationContext(
            GroboIL il,
            ModuleBuilder moduleBuilder,
            IVariableLoader variableLoader,
            IPropertySet propertySet,
            string namespacePrefix,
            string prefix,
            Dictionary<string, FieldInfo> pluginToFieldInfo,
            Dictionary<string, FieldInfo> patternToRegexField)
        {
            Il = il;
            ModuleBuilder = moduleBuilder;
            this.variableLoader = variableLoader;
            this.propertySet = propertySet;
            NamespacePrefix = namespacePrefix;
            Prefix = prefix;
            // Null maps become empty maps, so an undeclared name reports its own error instead of
            // a NullReferenceException.
            this.pluginToFieldInfo = pluginToFieldInfo ?? new Dictionary<string, FieldInfo>();
            this.patternToRegexField = patternToRegexField ?? new Dictionary<string, FieldInfo>();
        }

        /// <summary>
        /// prefix is the repeated element the method works in ("" for the document); namedParams
        /// are the parameters of an aggregate function, loaded by name.
        /// </summary>
        public static ICompilationContext Create(
            GroboIL il,
            ModuleBuilder moduleBuilder,
            Dictionary<string, FieldInfo> rawVarNameToFieldInfo,
            Dictionary<string, (FieldInfo, string)> mixVarNameToFieldInfo,
            IPropertySet propertySet,
            Dictionary<string, MultipleInfo> multipleInfos,
            string namespacePrefix,
            string prefix,
            Dictionary<string, MethodInfo> filterFunctionNameToMethodInfo,
            Dictionary<string, FieldInfo> pluginToFieldInfo,
            Dictionary<string, FieldInfo> patternToRegexField,
            Dictionary<string, Func<GroboIL, OperationResult>> namedParams = null)
        {
            // These are the field containers of every repeated element of the set.
            var containers = multipleInfos.Values.SelectMany(m => m.FieldsContainers).ToList();
            // Aggregate infos are grouped by variable name across containers. A variable
            // aggregated in two repeated elements therefore maps to both (aggregate, container)
            // pairs.
            var varNameToAggregateFieldInfos = containers
                .SelectMany(c => c.AggrInfos.Select(a => (name: c.VarName, info: (a, c))))
                .GroupBy(x => x.name)
                .ToDictionary(g => g.Key, g => g.Select(x => x.info).ToList());
            // Only one container is kept per name. When two containers share a VarName, the later
            // one replaces the earlier, unlike in the aggregate map above.
            var varNameToFieldsContainer = new Dictionary<string, FieldsContainer>();
            foreach (var container in containers)
                varNameToFieldsContainer[container.VarName] = container;

            // ToDictionary throws on duplicate calculated-variable names. Null namedParams and
            // filter maps become empty maps.
            var variableLoader = new VariableLoader(
                propertySet.CalculatedVariableInfos.ToDictionary(v => v.Name, v => v),
                rawVarNameToFieldInfo,
                mixVarNameToFieldInfo,
                varNameToAggregateFieldInfos,
                namedParams ?? new Dictionary<string, Func<GroboIL, OperationResult>>(),
                filterFunctionNameToMethodInfo ?? new Dictionary<string, MethodInfo>(),
                varNameToFieldsContainer);
            return new CompilationContext(il, moduleBuilder, variableLoader, propertySet, namespacePrefix, prefix, pluginToFieldInfo, patternToRegexField);
        }

        public GroboIL Il { get; }
        public ModuleBuilder ModuleBuilder { get; }
        public string NamespacePrefix { get; }
        public string Prefix { get; }
        public Dictionary<string, GroboIL.Local> CurrentFuncLocals { get; set; }

        public OperationResult LoadVariable(string name, string aggrFunc, string operationMatch, IOperationCompilerFactory operationCompilerFactory)
        {
            // A variable read through an aggregate ("list" of a set in a filter, "sum", ...) loads
            // the aggregate field of the repeated element named by the match.
            if (aggrFunc != null)
                return variableLoader.LoadAggregate(name, aggrFunc, operationMatch, this).ToOperationResult();
            // Without an aggregate function, this is a plain load.
            return LoadVariable(name, operationMatch, operationCompilerFactory);
        }

        /// <summary>
        /// A null match is passed on as an empty string.
        /// </summary>
        public OperationResult LoadVariable(string name, string operationMatch, IOperationCompilerFactory operationCompilerFactory) =>
            variableLoader.LoadVariable(name, operationMatch ?? "", operationCompilerFactory, this);

        public void InitializeCalculatedVariables(IEnumerable<string> variableNames, IOperationCompilerFactory operationCompilerFactory, IPropertySet set) =>
            variableLoader.InitializeCalculatedVariables(variableNames, operationCompilerFactory, this, set);

        public void InitializeIndex(GroboIL.Local index) => variableLoader.InitializeIndex(index);

        public void LoadRegex(RegexOperation operation)
        {
            // The lookup uses the exact pattern text, so a pattern must be declared with the same
            // text it is used with.
            if (!patternToRegexField.TryGetValue(operation.Pattern, out var field))
                throw new InvalidOperationException("Regex '" + operation.Pattern + "' is not declared");
            Il.Ldfld(field);
        }

        /// <summary>
        /// Loads a value of the global container of the run by its name, e.g. "gfv".
        /// </summary>
        public Type LoadGlobal(string name)
        {
            // The name is matched ignoring case, so "gfv" finds Gfv.
            var property = typeof(GlobalContainer).GetProperties()
                .SingleOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (property == null)
                throw new InvalidOperationException("Unknown global '" + name + "'");
            // Argument 0 must be the context: the GlobalContainer getter is called on it, and then
            // the property getter on the result. For example, "gfv" leaves the int Gfv on the
            // stack and returns typeof(int).
            Il.Ldarg(0);
            Il.Call(typeof(ContextBase).GetProperty(nameof(ContextBase.GlobalContainer)).GetMethod);
            Il.Call(property.GetMethod);
            return property.PropertyType;
        }

        /// <summary>
        /// Compiles a call of a function of the set inline: the arguments go into locals that the
        /// body reads as its parameters.
        /// </summary>
        public Type LoadCall(CallOperation operation, IOperationCompilerFactory operationCompilerFactory)
        {
            // The first function with the exact name is used, and the call must pass exactly as
            // many arguments as the function declares.
            var function = propertySet.FunctionInfos.FirstOrDefault(f => f.Name == operation.Name)
                           ?? throw new InvalidOperationException("Function '" + operation.Name + "' is not declared");
            if (function.FunctionParameters.Length != operation.Parameters.Count)
                throw new InvalidOperationException($"Function '{operation.Name}' takes {function.FunctionParameters.Length} parameters, called with {operation.Parameters.Count}");

            var locals = new Dictionary<string, GroboIL.Local>();
            // Arguments are compiled in order, converted to the parameter type and stored. Var and
            // PrivateSet parameters take the argument's own compiled type.
            for (var i = 0; i < function.FunctionParameters.Length; i++)
            {
                var parameter = function.FunctionParameters[i];
                var argumentType = operationCompilerFactory.Compile(operation.Parameters[i], this).ToType();
                var parameterType = parameter.Type == Dto.Auxiliary.ValueType.Var || parameter.Type == Dto.Auxiliary.ValueType.PrivateSet
                    ? argumentType
                    : parameter.Type.ToType();
                ConvertCompilerHelper.ConvertType(Il, argumentType, parameterType);
                // Each call site declares fresh locals, so two calls of the same function do not
                // share parameter storage.
                var local = Il.DeclareLocal(parameterType, parameter.Name);
                Il.Stloc(local);
                locals[parameter.Name] = local;
            }

            // For example, while f's body compiles a call g(y), CurrentFuncLocals holds only g's
            // parameter. It returns to f's locals once g's body is emitted.
            var outerLocals = CurrentFuncLocals;
            CurrentFuncLocals = locals;
            // The body is compiled again at every call site, so its IL is repeated for each call.
            var result = operationCompilerFactory.Compile(function.Body, this);
            CurrentFuncLocals = outerLocals;
            return result.ToType();
        }

        public FieldInfo GetPluginField(string pluginName)
        {
            if (!pluginToFieldInfo.TryGetValue(pluginName, out var field))
                throw new InvalidOperationException("Plugin '" + pluginName + "' is not declared");
            return field;
        }
    }
}
