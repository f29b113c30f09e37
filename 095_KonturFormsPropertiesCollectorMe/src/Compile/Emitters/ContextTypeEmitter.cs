/*
 * Generates, with Reflection.Emit and GrEmit, a Context class derived from ContextBase for one
 * property set. Its fields hold raw, mixed, index, count and aggregate values, and its methods
 * raise properties. Emit is the only entry point. It first defines plugin and regex fields, then
 * aggregate functions, value fields and per-prefix bookkeeping, and only then the methods that
 * read them, because each later step looks up fields and methods in dictionaries built by earlier
 * steps. For every multiple path prefix it emits count-and-aggregate, counter-increment and clear
 * methods, plus force and end-cooldown methods where cooldown properties exist, and it returns the
 * finished type with those methods resolved by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using GrEmit;
using GrEmit.Utils;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Aggr;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters
{
    /// <summary>
    /// Each call to Emit defines one context type. The only state kept between calls is the lazily
    /// loaded plugin table; every other dictionary lives inside a single Emit call.
    /// </summary>
    class ContextTypeEmitter : IContextTypeEmitter
    {
        /// <summary>
        /// Handed to VariableAggregator in Emit, where it is used when aggregation code is emitted.
        /// </summary>
        private readonly IAggrFuncFactory aggrFuncFactory;
        /// <summary>
        /// Decides whether a variable path is an index path. That choice types the field as
        /// decimal? instead of string and selects the -1 reset in Clear.
        /// </summary>
        private readonly IPathTokenizer tokenizer;
        /// <summary>
        /// Compiles parsed operations into IL against a CompilationContext. It is used for
        /// aggregate function bodies, filters, property values, property name templates and choose
        /// conditions.
        /// </summary>
        private readonly IOperationCompilerFactory operationCompilerFactory;
        /// <summary>
        /// Maps plugin name to plugin type. GetPropertiesCollectorPlugins loads it on first use,
        /// and later Emit calls on the same instance reuse it.
        /// </summary>
        private Dictionary<string, Type> propertiesCollectorPlugins;

        public ContextTypeEmitter(IOperationCompilerFactory operationCompilerFactory, IAggrFuncFactory aggrFuncFactory, IPathTokenizer tokenizer)
        {
            this.aggrFuncFactory = aggrFuncFactory;
            this.operationCompilerFactory = operationCompilerFactory;
            this.tokenizer = tokenizer;
        }

        /// <summary>
        /// Defines a type named namespacePrefix + ".Context" in the given module, so the prefix
        /// must differ between calls on one module.
        /// </summary>
        public ContextTypeInfo Emit(ModuleBuilder module, IPropertySet propertySet, Type visitedTreeNodeType,
            string namespacePrefix)
        {
            var contextTypeBuilder = module.DefineType(namespacePrefix + ".Context", TypeAttributes.Public, typeof(ContextBase));

            // Plugin and regex fields come first because the aggregate function bodies, Execute
            // and the other compiled methods receive these dictionaries and may reference those
            // fields.
            var pluginToFieldInfo = DefinePluginFields(contextTypeBuilder, propertySet.PluginNames);
            var regexPatternToRegexField = DefineRegexFields(contextTypeBuilder, propertySet.RegexPatterns);
            // The static constructor fills the static regex fields once per type, so compiled code
            // reuses the same Regex instances.
            BuildStaticCtor(contextTypeBuilder, regexPatternToRegexField);

            // Aggregate methods must exist before value fields are defined, because
            // GetFieldsContainer types each aggregate field by the return type of its aggregate
            // method.
            var aggrFuncNameToMethodInfos = BuildAggrFunctions(propertySet.AggrFunctionInfos, contextTypeBuilder,
                namespacePrefix, pluginToFieldInfo, regexPatternToRegexField);
            // Returns three maps: raw variable name to field, mixed variable name to field and
            // path, and multiple path prefix to MultipleInfo. Nearly every later step reads them.
            var (rawVarNameToFieldInfo, mixVarNameToFieldInfo, pathPrefixToMultipleInfo) =
                BuildFieldsFromRawVariables(
                    propertySet, aggrFuncNameToMethodInfos, contextTypeBuilder);
            // Execute is emitted before any filter function exists and passes null for the filter
            // map in its compilation context.
            BuildExecute(
                propertySet,
                rawVarNameToFieldInfo,
                mixVarNameToFieldInfo,
                pathPrefixToMultipleInfo,
                contextTypeBuilder,
                module,
                namespacePrefix,
                pluginToFieldInfo,
                regexPatternToRegexField);

            // Mixed variable infos are treated as raw variable infos here, so filters declared on
            // either kind get filter functions.
            var allPropertyInfos = propertySet.RawVariableInfos.Concat(propertySet.MixVariableInfos).ToList();

            var filterFunctionsContainer =
                BuildFilterFunctions(
                    allPropertyInfos,
                    propertySet,
                    rawVarNameToFieldInfo,
                    contextTypeBuilder,
                    pathPrefixToMultipleInfo,
                    namespacePrefix);
            var filterFunctionNameToMethodInfo = filterFunctionsContainer.FilterFunctionNameToMethodInfo;
            // The aggregator shares the filter map, so aggregation code calls the same cached
            // filter methods that the counting and cooldown code use.
            var variableAggregator = new VariableAggregator(filterFunctionNameToMethodInfo, aggrFuncFactory, tokenizer);
            // Emits one cooldown function per cooldown property and groups them by path prefix.
            // They are called from the force and end-cooldown methods built next, not from
            // Execute.
            var cooldownFunctionsContainer = BuildCooldownFunctions(
                propertySet,
                rawVarNameToFieldInfo,
                variableAggregator,
                mixVarNameToFieldInfo,
                pathPrefixToMultipleInfo,
                contextTypeBuilder,
                namespacePrefix,
                pluginToFieldInfo,
                regexPatternToRegexField);
            // Creates one force flag per multiple prefix, including prefixes without cooldown
            // functions, because BuildClear below resets the flag of every prefix.
            var pathPrefixToForceFlag = BuildForceFlags(pathPrefixToMultipleInfo.Keys.ToList(), contextTypeBuilder);

            // Only prefixes that received cooldown functions get force and end-cooldown methods;
            // for the other prefixes the method infos end up null.
            var megaCooldownFunctionsContainer =
                BuildMegaCooldownFunctions(cooldownFunctionsContainer, filterFunctionNameToMethodInfo,
                    pathPrefixToForceFlag, contextTypeBuilder, propertySet);

            // Ordering by PathPrefix fixes the order in which the per-prefix methods are defined,
            // independent of dictionary insertion order.
            foreach (var multipleInfo in pathPrefixToMultipleInfo.Values.OrderBy(x => x.PathPrefix))
            {
                BuildCountAndAggregateFunction(
                    filterFunctionNameToMethodInfo,
                    pathPrefixToMultipleInfo,
                    variableAggregator,
                    propertySet,
                    multipleInfo,
                    rawVarNameToFieldInfo,
                    mixVarNameToFieldInfo,
                    pluginToFieldInfo,
                    regexPatternToRegexField,
                    namespacePrefix,
                    module,
                    contextTypeBuilder);
                BuildCountStartInc(
                    multipleInfo,
                    contextTypeBuilder);
                // Clear needs the filter cache fields grouped by prefix and this prefix's force
                // flag, so it is built after both exist.
                BuildClear(
                    multipleInfo,
                    filterFunctionsContainer.PathPrefixToFilterCache,
                    pathPrefixToForceFlag[multipleInfo.PathPrefix],
                    contextTypeBuilder);
            }

            // Only the constructor below writes this field; it stores a new instance of
            // visitedTreeNodeType there.
            var visitedTreeNodeFieldInfo = contextTypeBuilder.DefineField("visitedTreeNode", visitedTreeNodeType, FieldAttributes.Public);

            // The fields of count aggregates are set to 0 in the constructor, so they begin at 0
            // rather than null.
            var countFieldInfos = pathPrefixToMultipleInfo.Values
                .SelectMany(multipleInfo => multipleInfo.FieldsContainers.Select(y => y.AggrInfos
                    .Where(a => a.AggrFunc == "count")))
                .SelectMany(x => x).Select(x => x.Field).ToList();
            // The fields of list aggregates get a new instance in the constructor; Clear later
            // empties that same instance with its Clear method instead of replacing it.
            var privateSetFieldInfos = pathPrefixToMultipleInfo.Values
                .SelectMany(multipleInfo => multipleInfo.FieldsContainers.Select(y => y.AggrInfos
                    .Where(a => a.AggrFunc == "list")))
                .SelectMany(x => x).Select(x => x.Field).ToList();

            // Index fields are set to -1 in the constructor, so the first CountStartInc call
            // brings them to 0.
            var indexFieldInfos = pathPrefixToMultipleInfo.Values.SelectMany(x => x.IndexFieldInfos)
                .Where(x => x != null).ToList();

            // The constructor is emitted last because it needs the complete lists of count, list,
            // index and plugin fields.
            BuildContextCtor(visitedTreeNodeFieldInfo, visitedTreeNodeType, countFieldInfos, privateSetFieldInfos,
                contextTypeBuilder, indexFieldInfos, pluginToFieldInfo.Values.ToList());

            // After CreateTypeInfo the builder is finished, and methods are taken from the real
            // type by name. GetMethod throws on ambiguous names, so the per-prefix method names
            // must be unique within the type.
            var contextType = contextTypeBuilder.CreateTypeInfo();
            if (contextType == null)
                throw new Exception();

            // Builds one ContextMethodInfo per multiple prefix. The force and end-cooldown entries
            // stay null when the container has no name for that prefix.
            var multipleInfos = pathPrefixToMultipleInfo.Select(
                m =>
                {
                    var pathPrefix = m.Key;
                    var name = m.Value;

                    var forceName = megaCooldownFunctionsContainer.GetForceMethodName(pathPrefix);
                    var endCooldownName = megaCooldownFunctionsContainer.GetEndCooldownMethodName(pathPrefix);

                    return new ContextMethodInfo(pathPrefix, contextType.GetMethod(name.CountAndAggregateMethodName),
                       contextType.GetMethod(name.ClearMethodName),
                        forceName == null ? null : contextType.GetMethod(forceName),
                        endCooldownName == null ? null : contextType.GetMethod(endCooldownName),
                        contextType.GetMethod(name.CountStartIncMethodName));
                })
                .ToList();
            return new ContextTypeInfo(contextType, multipleInfos);
        }

        /// <summary>
        /// Advances every index field of the prefix by one. Starting from the constructor's -1, the
        /// first call yields 0 and the n-th call yields n - 1.
        /// </summary>
        private void BuildCountStartInc(MultipleInfo multipleInfo, TypeBuilder contextTypeBuilder)
        {
            var funcBuilder = contextTypeBuilder.DefineMethod(multipleInfo.CountStartIncMethodName,
                MethodAttributes.Public, typeof(void), Type.EmptyTypes);
            using (var il = new GroboIL(funcBuilder))
            {
                // When a prefix has several index fields, each one is advanced in the same call.
                foreach (var fieldInfo in multipleInfo.IndexFieldInfos)
                {
                    il.Ldarg(0);
                    // The target "this" is loaded first, then 1 and the field's current value, so
                    // the addition computes 1 + value before the store.
                    il.LoadDecimal(1);
                    il.Ldarg(0);
                    il.Ldfld(fieldInfo);

                    il.LoadValueOrDefault(typeof(decimal?));
                    // This lambda only serves to resolve decimal addition for the emitted call;
                    // its result is wrapped back into decimal? and stored.
                    il.Call(HackHelpers.GetMethodDefinition((decimal x) =>
                        (object) (x + x)));
                    il.ConvertType(typeof(decimal), typeof(decimal?));
                    il.Stfld(fieldInfo);
                }

                il.Ret();
            }
        }

        /// <summary>
        /// Emits the per-item method for one prefix. For each fields container that has a counter,
        /// it increments the counter when all the container's filters pass, then emits that
        /// container's aggregation.
        /// </summary>
        private void BuildCountAndAggregateFunction(
            Dictionary<string, MethodInfo> filterFunctionNameToMethodInfo,
            Dictionary<string, MultipleInfo> multipleInfos,
            IVariableAggregator variableAggregator,
            IPropertySet propertySet,
            MultipleInfo multipleInfo,
            Dictionary<string, FieldInfo> rawVarNameToFieldInfo,
            Dictionary<string, (FieldInfo FieldInfo, string Path)> mixVarNameToFieldInfo,
            Dictionary<string, FieldInfo> pluginToFieldInfo,
            Dictionary<string, FieldInfo> patternToRegexField,
            string namespacePrefix,
            ModuleBuilder module,
            TypeBuilder contextTypeBuilder)
        {
            var funcBuilder = contextTypeBuilder.DefineMethod(multipleInfo.CountAndAggregateMethodName,
                MethodAttributes.Public, typeof(void), Type.EmptyTypes);
            using (var il = new GroboIL(funcBuilder))
            {
                var compilationContext = CompilationContext.Create(
                    il,
                    module,
                    rawVarNameToFieldInfo,
                    mixVarNameToFieldInfo,
                    propertySet,
                    multipleInfos,
                    namespacePrefix,
                    multipleInfo.PathPrefix,
                    variableAggregator.FilterFunctionNameToMethodInfo,
                    pluginToFieldInfo,
                    patternToRegexField);

                // Containers are visited in the order BuildFieldsFromRawVariables added them.
                foreach (var fieldsContainer in multipleInfo.FieldsContainers)
                {
                    // A container without a counter field is skipped entirely, including its
                    // aggregation.
                    if (fieldsContainer.CountParentFieldInfo == null)
                        continue;

                    // Filter names are resolved against the map from BuildFilterFunctions; a name
                    // missing there throws KeyNotFoundException during emission.
                    var filterMethods = fieldsContainer.FilterFunctionNames
                        .Select(x => filterFunctionNameToMethodInfo[x]).ToList();

                    CompilerHelper.EmitIfThen(
                        il,
                        _il => { _il.EmitMethodAnds(filterMethods); },
                        _il =>
                        {
                            // "this" is loaded twice: once as the Stfld target and once to read
                            // the current counter.
                            _il.Ldarg(0);
                            _il.Ldarg(0);
                            _il.Ldfld(fieldsContainer.CountParentFieldInfo);

                            // Example: a counter of 2 becomes 3 when the filters pass, and stays 2
                            // otherwise.
                            _il.LoadValueOrDefault(typeof(decimal?));
                            _il.LoadDecimal(1);
                            _il.Call(HackHelpers.GetMethodDefinition((decimal x) => (object) (x + x)));
                            _il.ConvertType(typeof(decimal), typeof(decimal?));
                            _il.Stfld(fieldsContainer.CountParentFieldInfo);
                        });

                    // Aggregation is emitted after the if block, so it is not wrapped in this
                    // counter's filter check; any filtering there is left to the aggregator.
                    variableAggregator.Aggregate(fieldsContainer, operationCompilerFactory, compilationContext);
                }

                il.Ret();
            }
        }

        /// <summary>
        /// Gives each prefix a private bool field. The force method sets it after running the
        /// attribute-only cooldown functions and Clear resets it, so those functions run at most
        /// once between two Clear calls.
        /// </summary>
        private Dictionary<string, FieldInfo> BuildForceFlags(
            List<string> pathPrefixes,
            TypeBuilder contextTypeBuilder)
        {
            var pathPrefixToForceField = new Dictionary<string, FieldInfo>();
            foreach (var pathPrefix in pathPrefixes)
            {
                var builder = contextTypeBuilder.DefineField($"propertiesForced_{pathPrefix}", typeof(bool),
                    FieldAttributes.Private);
                pathPrefixToForceField.Add(pathPrefix, builder);
            }

            return pathPrefixToForceField;
        }

        /// <summary>
        /// Builds the static constructor. For each distinct pattern it creates a Regex with
        /// RegexOptions.Compiled and stores it in that pattern's static field.
        /// </summary>
        private void BuildStaticCtor(
            TypeBuilder contextTypeBuilder,
            Dictionary<string, FieldInfo> regexFields)
        {
            var constructor = contextTypeBuilder.DefineConstructor(MethodAttributes.Static,
                CallingConventions.ExplicitThis, Type.EmptyTypes);
            using (var il = new GroboIL(constructor))
            {
                // With no patterns, the static constructor still exists but only returns.
                foreach (var regexField in regexFields)
                {
                    il.Ldstr(regexField.Key);
                    il.Ldc_I4((int) RegexOptions.Compiled);
                    il.Newobj(typeof(Regex).GetConstructor(new[] {typeof(string), typeof(RegexOptions)}));
                    il.Stfld(regexField.Value);
                }

                il.Ret();
            }
        }

        /// <summary>
        /// Every requested plugin name must exist in the plugin table, otherwise emission stops
        /// with InvalidOperationException. A name listed twice gets one public field, named after
        /// the plugin and typed by the plugin type.
        /// </summary>
        private Dictionary<string, FieldInfo> DefinePluginFields(TypeBuilder contextTypeBuilder, string[] pluginNames)
        {
            var dict = new Dictionary<string, FieldInfo>();

            foreach (var pluginName in pluginNames)
            {
                if (!GetPropertiesCollectorPlugins().TryGetValue(pluginName, out var pluginType))
                {
                    throw new InvalidOperationException("Не найден плагин " + pluginName);
                }

                if (!dict.ContainsKey(pluginName))
                {
                    var fieldBuilder = contextTypeBuilder.DefineField(pluginName, pluginType, FieldAttributes.Public);
                    dict.Add(pluginName, fieldBuilder);
                }
            }

            return dict;
        }

        /// <summary>
        /// Loads the table once through PluginsHelper.ConstructPluginsInfo and caches it in
        /// propertiesCollectorPlugins.
        /// </summary>
        private Dictionary<string, Type> GetPropertiesCollectorPlugins()
        {
            return propertiesCollectorPlugins ??
                   (propertiesCollectorPlugins = PluginsHelper.ConstructPluginsInfo());
        }

        /// <summary>
        /// The field name is the pattern text itself, and callers find the field through the
        /// returned map. Duplicate patterns share one static field.
        /// </summary>
        private Dictionary<string, FieldInfo> DefineRegexFields(TypeBuilder contextTypeBuilder, string[] regexPatterns)
        {
            var dict = new Dictionary<string, FieldInfo>();

            foreach (var regexPattern in regexPatterns)
            {
                if (!dict.ContainsKey(regexPattern))
                {
                    var fieldBuilder = contextTypeBuilder.DefineField(regexPattern, typeof(Regex),
                        FieldAttributes.Static | FieldAttributes.Public);
                    dict.Add(regexPattern, fieldBuilder);
                }
            }

            return dict;
        }

        /// <summary>
        /// Emits each user aggregate function as a public static method, then adds the built-in
        /// AggrFunctions methods under names ending in AggrFunc, which is the name
        /// GetFieldsContainer tries first.
        /// </summary>
        private Dictionary<string, MethodInfo> BuildAggrFunctions(
            IFunctionInfo[] aggrFunctionInfos,
            TypeBuilder contextTypeBuilder,
            string namespacePrefix,
            Dictionary<string, FieldInfo> pluginNameToField,
            Dictionary<string, FieldInfo> patternToRegexField)
        {
            var aggrMethods = new Dictionary<string, MethodInfo>();

            foreach (var functionInfo in aggrFunctionInfos)
            {
                // The return type is taken from the first parameter's type, so the result and the
                // first argument share one type. A function with no parameters makes First throw.
                var returnType = functionInfo.FunctionParameters.First().Type.ToType();
                var argTypes = functionInfo.FunctionParameters.Select(x => x.Type.ToType()).ToArray();

                var method = contextTypeBuilder.DefineMethod(functionInfo.Name,
                    MethodAttributes.Public | MethodAttributes.Static, returnType,
                    argTypes);
                using (var il = new GroboIL(method))
                {
                    // namedParams lets the body refer to parameters by name. Each entry emits
                    // Ldarg at the parameter's position and reports the parameter's type; for
                    // example, the second parameter loads argument 1, since the method is static.
                    var namedParams = functionInfo.FunctionParameters
                        .Select((param, idx) => new {param, idx})
                        .ToDictionary(x => x.param.Name, x => (Func<GroboIL, OperationResult>) (_il =>
                        {
                            _il.Ldarg(x.idx);

                            return x.param.Type.ToOperationResultType();
                        }));

                    // The body is compiled against empty variable maps, an empty property set and
                    // no module, so beyond its parameters it can use only plugins and regexes.
                    var compilationContext = CompilationContext.Create(
                        il,
                        null,
                        new Dictionary<string, FieldInfo>(),
                        new Dictionary<string, (FieldInfo, string)>(),
                        PropertySet.CreateEmpty(),
                        new Dictionary<string, MultipleInfo>(),
                        namespacePrefix,
                        "",
                        null,
                        pluginNameToField,
                        patternToRegexField,
                        namedParams);
                    // The compiled body leaves its value on the stack, and Ret returns it.
                    operationCompilerFactory.Compile(functionInfo.Body, compilationContext);
                    il.Ret();
                }

                // Dictionary.Add throws on a repeated name, including a user function named like
                // one of the built-in entries added below.
                aggrMethods.Add(functionInfo.Name, method);
            }

            aggrMethods.Add("sumAggrFunc", typeof(AggrFunctions).GetMethod(nameof(AggrFunctions.Sum)));
            aggrMethods.Add("countAggrFunc", typeof(AggrFunctions).GetMethod(nameof(AggrFunctions.Count)));
            aggrMethods.Add("listAggrFunc", typeof(AggrFunctions).GetMethod(nameof(AggrFunctions.List)));
            aggrMethods.Add("mulAggrFunc", typeof(AggrFunctions).GetMethod(nameof(AggrFunctions.Mul)));
            aggrMethods.Add("existsAggrFunc", typeof(AggrFunctions).GetMethod(nameof(AggrFunctions.Exists)));
            aggrMethods.Add("hashSetAggrFunc", typeof(AggrFunctions).GetMethod(nameof(AggrFunctions.HashSet)));
            return aggrMethods;
        }

        /// <summary>
        /// Emits one instance method per cooldown property. Each method compiles the property's
        /// value with the property's Match as the path prefix and raises it. It is recorded with
        /// the variables its operation uses directly, so its filters can be chosen later.
        /// </summary>
        CooldownFunctionsContainer BuildCooldownFunctions(
            IPropertySet propertySet,
            Dictionary<string, FieldInfo> rawVarNameToFieldInfo,
            IVariableAggregator variableAggregator,
            Dictionary<string, (FieldInfo FieldInfo, string Path)> mixVarNameToFieldInfo,
            Dictionary<string, MultipleInfo> pathPrefixToMultipleInfo,
            TypeBuilder contextTypeBuilder,
            string namespacePrefix,
            Dictionary<string, FieldInfo> pluginNameToField,
            Dictionary<string, FieldInfo> patternToRegexField)
        {
            var pathPrefixToCooldownFunctionNames = new Dictionary<string, List<string>>();
            var functionNameToFunctionInfo = new Dictionary<string, CompiledFunctionInfo>();

            // Holds the names of calculated variables, used to pick those each cooldown property
            // uses directly.
            var calculatedVariables = new HashSet<string>(propertySet.CalculatedVariableInfos.Select(v => v.Name));
            var cooldownProperties = propertySet.PropertiesScope.GetUsedProperties()
                .Where(x => x.Mode == PropertyCollectingMode.Cooldown).ToList();
            foreach (var cooldownProperty in cooldownProperties)
            {
                var functionNamePrefix = $"CooldownFunction_{cooldownProperty.Name}";
                // The suffix counts earlier names that start with the same prefix; for example,
                // two cooldown properties named Total give CooldownFunction_Total_0 and
                // CooldownFunction_Total_1.
                var currentIndex = functionNameToFunctionInfo.Keys.Count(x => x.StartsWith(functionNamePrefix));
                var functionName = $"{functionNamePrefix}_{currentIndex}";

                var methodBuilder = contextTypeBuilder.DefineMethod(functionName, MethodAttributes.Public, typeof(void),
                    Type.EmptyTypes);
                using (var il = new GroboIL(methodBuilder))
                {
                    var compilationContext = CompilationContext.Create(
                        il,
                        null,
                        rawVarNameToFieldInfo,
                        mixVarNameToFieldInfo,
                        propertySet,
                        pathPrefixToMultipleInfo,
                        namespacePrefix,
                        cooldownProperty.Match,
                        variableAggregator.FilterFunctionNameToMethodInfo,
                        pluginNameToField,
                        patternToRegexField);

                    // Only the calculated variables this property uses directly are initialized at
                    // the start of its method.
                    var directlyUsedCalculatedVariables = cooldownProperty.RootOperation
                        .GetDirectlyUsedVariables(propertySet)
                        .Where(calculatedVariables.Contains);
                    compilationContext.InitializeCalculatedVariables(
                        directlyUsedCalculatedVariables,
                        operationCompilerFactory,
                        propertySet);

                    // Compiles the value and raises it under the same null rule that Execute
                    // applies.
                    RaiseProperty(il, cooldownProperty, compilationContext);

                    var currentPrefix = GetPrefix(cooldownProperty.Match);
                    if (!pathPrefixToCooldownFunctionNames.ContainsKey(currentPrefix))
                    {
                        pathPrefixToCooldownFunctionNames.Add(currentPrefix, new List<string>());
                    }

                    pathPrefixToCooldownFunctionNames[currentPrefix].Add(functionName);
                    // These directly used variables decide both which filters guard the call and
                    // whether the function runs in the force method or at the end of cooldown.
                    var usedRawVars =
                        new HashSet<string>(cooldownProperty.RootOperation.GetDirectlyUsedVariables(propertySet));
                    functionNameToFunctionInfo.Add(functionName, new CompiledFunctionInfo(methodBuilder, usedRawVars));
                    il.Ret();
                }
            }

            return new CooldownFunctionsContainer(pathPrefixToCooldownFunctionNames, functionNameToFunctionInfo);
        }

        /// <summary>
        /// For each prefix that has cooldown functions, builds two methods.
        /// ForceCalculateProperties_&lt;prefix&gt; returns at once if the force flag is set;
        /// otherwise it calls each cooldown function that depends only on the prefix or its
        /// attributes, each behind its filters, and then sets the flag.
        /// End_CooldownFunction_&lt;prefix&gt; calls the force method and then the remaining
        /// cooldown functions, each behind its filters.
        /// </summary>
        private MegaCooldownFunctionsContainer BuildMegaCooldownFunctions(
            CooldownFunctionsContainer cooldownFunctionsContainer,
            Dictionary<string, MethodInfo> filterFunctionNameToMethodInfo,
            Dictionary<string, FieldInfo> pathPrefixToForceFlag,
            TypeBuilder contextTypeBuilder,
            IPropertySet propertySet)
        {
            var megaCooldownFunctionsContainer = new MegaCooldownFunctionsContainer();
            var functionNameToFunctionInfo = cooldownFunctionsContainer.FunctionNameToFunctionInfo;

            foreach (var keyValuePair in cooldownFunctionsContainer.PathPrefixToCooldownFunctionNames)
            {
                var pathPrefix = keyValuePair.Key;
                var cooldownFunctionNames = keyValuePair.Value;
                // This is the same flag that the prefix's Clear method resets.
                var forceFlag = pathPrefixToForceFlag[pathPrefix];
                var forceName = "ForceCalculateProperties_" + pathPrefix;
                var endCooldownName = "End_CooldownFunction_" + pathPrefix;

                var forceMethodBuilder = contextTypeBuilder.DefineMethod(
                    forceName,
                    MethodAttributes.Public,
                    typeof(void),
                    Type.EmptyTypes);

                var endCooldownMethodBuilder = contextTypeBuilder.DefineMethod(
                    endCooldownName,
                    MethodAttributes.Public,
                    typeof(void),
                    Type.EmptyTypes);

                using (var il = new GroboIL(forceMethodBuilder))
                {
                    // The early return stops repeated force calls from rerunning the functions
                    // until Clear resets the flag.
                    CompilerHelper.EmitIfThen(
                        il,
                        _il =>
                        {
                            _il.Ldarg(0);
                            _il.Ldfld(forceFlag);
                        },
                        _il =>
                        {
                            _il.Ret();
                        });
                    // Both bodies are filled in the same loop. Each cooldown function goes into
                    // exactly one of them, chosen by IsDependsOnOnlyAttribute.
                    using (var ilEnd = new GroboIL(endCooldownMethodBuilder))
                    {
                        ilEnd.Ldarg(0);
                        // Calling the force method first makes sure the attribute-only functions
                        // have run before the others, and that they run once even if force was
                        // already called.
                        ilEnd.Call(forceMethodBuilder);
                        foreach (var cooldownFunctionName in cooldownFunctionNames)
                        {
                            // Collects the filter methods of every raw variable the function uses
                            // directly, across all of that variable's filter prefixes. All of them
                            // must return true for the call to happen.
                            var filterMethods =
                                propertySet.RawVariableInfos
                                    .Where(x => functionNameToFunctionInfo[cooldownFunctionName].UsedVariables.Contains(x.Name)).Select(rawVar => rawVar.PathPrefixToFilterInfo.Select(y =>
                                                    FilterInfo.GetFilterFuncName(y.Key, y.Value.OriginalExpression))
                                                .Select(filterFuncName => filterFunctionNameToMethodInfo[filterFuncName]))
                                    .SelectMany(x => x).ToList();
                            var functionUsedVariables = functionNameToFunctionInfo[cooldownFunctionName].UsedVariables;
                            // Chooses the target body: functions whose used paths all sit on the
                            // prefix element or its attributes go into the force method, and all
                            // others go into the end-cooldown method.
                            CompilerHelper.EmitIfThen(IsDependsOnOnlyAttribute(propertySet.RawVariableInfos
                                    .Where(x => functionUsedVariables.Contains(x.Name)).Select(x => x.Path).ToList(),
                                pathPrefix) ? il : ilEnd,
                                _il =>
                                {
                                    _il.EmitMethodAnds(filterMethods);
                                },
                                _il =>
                                {
                                    _il.Ldarg(0);
                                    _il.Call(functionNameToFunctionInfo[cooldownFunctionName].Method);
                                });
                        }

                        ilEnd.Ret();
                    }

                    // The flag is set only after the cooldown calls, so it marks that the force
                    // method has completed.
                    il.Ldarg(0);
                    il.Ldc_I4(1);
                    il.Stfld(forceFlag);
                    il.Ret();
                }

                megaCooldownFunctionsContainer.AddMethods(pathPrefix, forceName, endCooldownName);
            }

            return megaCooldownFunctionsContainer;
        }

        private static bool IsDependsOnOnlyAttribute(List<string> usedPaths, string cooldownPrefix)
        {
            return usedPaths.All(path =>
            {
                path = path.Replace("/*", "");
                return path == cooldownPrefix || path.StartsWith(cooldownPrefix + "/@");
            });
        }

        /// <summary>
        /// Defines value fields for raw and mixed variables and builds the MultipleInfo map. Every
        /// prefix touched by a starred path, an aggregate prefix or a property Match gets an entry,
        /// and with it the per-prefix methods that Emit creates.
        /// </summary>
        private
            (
            Dictionary<string, FieldInfo> rawVarNameToFieldInfo,
            Dictionary<string, (FieldInfo FieldInfo, string Path)> mixVarNameToFieldInfo,
            Dictionary<string, MultipleInfo> pathPrefixToMultipleInfo
            )
            BuildFieldsFromRawVariables(
            IPropertySet propertySet,
            Dictionary<string, MethodInfo> aggrFuncNameToMethodInfos,
            TypeBuilder contextTypeBuilder)
        {
            var rawVarNameToFieldInfo = new Dictionary<string, FieldInfo>();
            var mixVarNameToFieldInfo = new Dictionary<string, (FieldInfo, string)>();
            var pathPrefixToMultipleInfo = new Dictionary<string, MultipleInfo>();

            foreach (var rawVarInfo in propertySet.RawVariableInfos)
            {
                // A repeated raw variable name keeps its first field.
                if (!rawVarNameToFieldInfo.ContainsKey(rawVarInfo.Name))
                {
                    var fieldName = rawVarInfo.Path;
                    var isIndex = tokenizer.IsIndex(fieldName);

                    // The field is named by the path, so variables with different names but the
                    // same path reuse one field.
                    var exist = rawVarNameToFieldInfo.Values.FirstOrDefault(x => x.Name == fieldName);

                    // Index paths store decimal? positions; all other raw values are stored as
                    // strings.
                    var fieldBuilder = exist ??
                                       contextTypeBuilder.DefineField(fieldName,
                                           isIndex ? typeof(decimal?) : typeof(string), FieldAttributes.Public);

                    var value = fieldBuilder;
                    rawVarNameToFieldInfo.Add(rawVarInfo.Name, value);
                    // Only starred paths repeat per item and need per-prefix handling; paths
                    // without a star stay plain fields.
                    if (rawVarInfo.Path.Contains("*"))
                    {
                        var prefix = GetPrefix(rawVarInfo.Path);
                        if (!pathPrefixToMultipleInfo.ContainsKey(prefix))
                        {
                            pathPrefixToMultipleInfo.Add(prefix, new MultipleInfo(prefix));
                        }

                        // An index field is reset by the Clear of every enclosing multiple prefix,
                        // but only its own prefix advances it in CountStartInc.
                        if (isIndex)
                        {
                            // GetPrefixWithStars keeps the stars so that GetAllMultiplePrefixes
                            // can cut the path at each one.
                            foreach (var multiplePrefix in GetAllMultiplePrefixes(GetPrefixWithStars(rawVarInfo.Path)))
                            {
                                if (!pathPrefixToMultipleInfo.ContainsKey(multiplePrefix))
                                {
                                    pathPrefixToMultipleInfo.Add(multiplePrefix,
                                        new MultipleInfo(multiplePrefix));
                                }

                                pathPrefixToMultipleInfo[multiplePrefix].TryAddFieldForClear(value, rawVarInfo.Path);
                            }

                            var multipleInfo = pathPrefixToMultipleInfo[prefix];
                            multipleInfo.IndexFieldInfos.Add(value);
                        }
                        else
                        {
                            // Non-index values get a counter, aggregate fields and filter names,
                            // and Clear of the prefix resets the current value.
                            var fieldsContainer =
                                GetFieldsContainer(rawVarInfo, value, aggrFuncNameToMethodInfos, contextTypeBuilder);
                            pathPrefixToMultipleInfo[prefix].FieldsContainers.Add(fieldsContainer);
                            pathPrefixToMultipleInfo[prefix].TryAddFieldForClear(fieldsContainer.CurrentFieldInfo,
                                rawVarInfo.Path);

                            // A list aggregate with its own prefix needs a MultipleInfo for that
                            // prefix, even if no other variable creates one.
                            var aggrInfo = fieldsContainer.AggrInfos.FirstOrDefault(x =>
                                x.AggrFunc == "list" && x.Prefix != "");
                            if (aggrInfo != null)
                            {
                                var listPrefix = GetPrefix(aggrInfo.Prefix);
                                if (!pathPrefixToMultipleInfo.ContainsKey(listPrefix))
                                {
                                    pathPrefixToMultipleInfo.Add(listPrefix,
                                        new MultipleInfo(listPrefix));
                                }
                            }
                        }
                    }
                }
            }

            // Mixed variables are visited in the order CalculationHelper.SortInTopologicalOrder
            // returns, and their fields are defined in that order.
            foreach (var mixVarInfo in CalculationHelper.SortInTopologicalOrder(propertySet.MixVariableInfos, propertySet))
            {
                if (!mixVarNameToFieldInfo.ContainsKey(mixVarInfo.Name))
                {
                    var name = mixVarInfo.Name;
                    // The field type is the runtime type of the variable's declared result type.
                    var type = mixVarInfo.Type.ToOperationResultType().RealType;
                    var fieldBuilder = contextTypeBuilder.DefineField(name, type, FieldAttributes.Public);
                    mixVarNameToFieldInfo.Add(mixVarInfo.Name, (fieldBuilder, mixVarInfo.Path));

                    // Starred mixed variables get the same counter and aggregate handling as raw
                    // ones.
                    if (mixVarInfo.Path.Contains("*"))
                    {
                        var prefix = GetPrefix(mixVarInfo.Path);
                        if (!pathPrefixToMultipleInfo.ContainsKey(prefix))
                        {
                            pathPrefixToMultipleInfo.Add(prefix, new MultipleInfo(prefix));
                        }

                        var fieldsContainer =
                            GetFieldsContainer(mixVarInfo, fieldBuilder, aggrFuncNameToMethodInfos,
                                contextTypeBuilder);
                        pathPrefixToMultipleInfo[prefix].FieldsContainers.Add(fieldsContainer);
                        pathPrefixToMultipleInfo[prefix].TryAddFieldForClear(fieldsContainer.CurrentFieldInfo,
                            mixVarInfo.Path);
                    }
                }
            }

            // Every aggregate with a non-empty prefix is reset by Clear of that prefix. ToList
            // runs the query first because the loop adds entries to pathPrefixToMultipleInfo while
            // iterating, which would otherwise break the enumeration.
            foreach (var aggrInfo in pathPrefixToMultipleInfo.Values.SelectMany(x =>
                x.FieldsContainers.Select(y => y.AggrInfos.Where(z => z.Prefix != ""))).SelectMany(x => x).ToList())
            {
                var prefix = GetPrefix(aggrInfo.Prefix);
                if (!pathPrefixToMultipleInfo.ContainsKey(prefix))
                {
                    pathPrefixToMultipleInfo.Add(prefix, new MultipleInfo(prefix));
                }

                pathPrefixToMultipleInfo[prefix].TryAddFieldForClear(aggrInfo.Field, aggrInfo.Prefix);
                // Count aggregates get a default of 0, which Clear applies after the null reset,
                // so a cleared count reads 0 rather than null.
                if (aggrInfo.AggrFunc == "count")
                {
                    pathPrefixToMultipleInfo[prefix].TryAddFieldDefault(aggrInfo.Field, decimal.Zero);
                }
            }

            // Properties matched below the root get a MultipleInfo even when no starred variable
            // exists, so their prefix also receives Clear and CountAndAggregate methods and a
            // force flag.
            foreach (var propertyInfo in propertySet.PropertiesScope.GetUsedProperties().Where(p => p.Match != "/"))
            {
                var prefix = GetPrefix(propertyInfo.Match);
                if (!pathPrefixToMultipleInfo.ContainsKey(prefix))
                {
                    pathPrefixToMultipleInfo.Add(prefix, new MultipleInfo(prefix));
                }
            }

            return (rawVarNameToFieldInfo, mixVarNameToFieldInfo, pathPrefixToMultipleInfo);
        }

        /// <summary>
        /// Builds the per-variable bookkeeping: the filter function names, one counter field named
        /// Count_ plus the starless prefix, and one field per aggregate named name_func_prefix.
        /// </summary>
        private FieldsContainer GetFieldsContainer(
            IRawVariableInfo varInfo,
            FieldInfo fieldInfo,
            Dictionary<string, MethodInfo> aggrFuncNameToMethodInfos,
            TypeBuilder contextTypeBuilder)
        {
            var aggrInfos = new List<AggrInfo>();
            var filterFunctionNames = varInfo.PathPrefixToFilterInfo
                .Select(kv => FilterInfo.GetFilterFuncName(kv.Key, kv.Value.OriginalExpression)).ToList();

            // The counter is a nullable decimal; CountAndAggregate reads it with a default and
            // adds 1.
            var countFieldBuilder = contextTypeBuilder.DefineField("Count_" + GetPrefix(varInfo.Path), typeof(decimal?),
                FieldAttributes.Public);

            foreach (var aggrFunc in varInfo.AggrFuncs)
            {
                var functionName = aggrFunc.AggrFunc;
                var prefix = aggrFunc.Prefix;

                var fieldName = varInfo.Name + "_" + functionName + "_" + prefix;
                // The aggregate "first" has no aggregate method; it gets a field of the variable's
                // own type and a null method.
                if (functionName == "first")
                {
                    var fieldBuilder = contextTypeBuilder.DefineField(fieldName, fieldInfo.FieldType,
                        FieldAttributes.Public);
                    aggrInfos.Add(new AggrInfo(functionName, fieldBuilder, null, prefix));
                }
                else
                {
                    // The built-in name with the AggrFunc suffix wins; otherwise the user function
                    // with the plain name is used. A name found in neither map throws
                    // KeyNotFoundException.
                    var aggrFuncName = functionName + "AggrFunc";
                    var aggrFuncMethodInfo = aggrFuncNameToMethodInfos.ContainsKey(aggrFuncName)
                        ? aggrFuncNameToMethodInfos[aggrFuncName]
                        : aggrFuncNameToMethodInfos[functionName];

                    // Generic aggregates are closed over the variable's field type; for example, a
                    // decimal? field closes T to decimal?. More than one type parameter is
                    // rejected with InvalidOperationException.
                    if (aggrFuncMethodInfo.IsGenericMethod)
                    {
                        if (aggrFuncMethodInfo.GetGenericArguments().Length != 1)
                        {
                            throw new InvalidOperationException(
                                "В функциях агрегации поддерживается только один generic аргумент");
                        }

                        aggrFuncMethodInfo = aggrFuncMethodInfo.MakeGenericMethod(fieldInfo.FieldType);
                    }

                    // с from('filter') не пишутся поля для значений, но по ним нужно делать aggr.first
                    var fromFilter = varInfo.FromFilter && functionName != "list";
                    var aggregateFieldBuilder = fromFilter
                        ? null
                        : contextTypeBuilder.DefineField(
                            varInfo.Name + "_" + functionName + "_" + prefix,
                            aggrFuncMethodInfo.ReturnType,
                            FieldAttributes.Public);
                    // When the field is skipped, no AggrInfo is recorded for that aggregate.
                    if (aggregateFieldBuilder != null)
                    {
                        aggrInfos.Add(new AggrInfo(functionName, aggregateFieldBuilder, aggrFuncMethodInfo, prefix));
                    }
                }
            }

            // Mixed variables also pass their root operation to the container; raw variables pass
            // null.
            var usedVariables =
                (varInfo as IMixVariableInfo)?.RootOperation;

            return new FieldsContainer(varInfo.Name, varInfo.Path, fieldInfo, filterFunctionNames, countFieldBuilder,
                aggrInfos, usedVariables);
        }

        private static string GetPrefixWithStars(string path)
        {
            var lastIndexStar = path.LastIndexOf('*') - 1;
            if (lastIndexStar <= 0)
            {
                return "/";
            }

            return path.Substring(0, lastIndexStar);
        }

        private static string GetPrefix(string path)
        {
            return GetPrefixWithStars(path).Replace("/*", "");
        }

        private static IEnumerable<string> GetAllMultiplePrefixes(string path)
        {
            var ansPath = string.Empty;
            foreach (var c in path)
            {
                if (c == '*')
                {
                    yield return ansPath.Substring(0, ansPath.Length - 1);
                    continue;
                }

                ansPath += c.ToString();
            }
        }

        /// <summary>
        /// Emits one cached filter method per distinct filter name. Each method's cache field is
        /// grouped under the starless filter key, so that prefix's Clear can reset it.
        /// </summary>
        private FilterFunctionsContainer BuildFilterFunctions(
            List<IRawVariableInfo> rawVariableInfos,
            IPropertySet propertySet,
            Dictionary<string, FieldInfo> rawVarNameToFieldInfo,
            TypeBuilder contextTypeBuilder,
            Dictionary<string, MultipleInfo> pathPrefixToMultipleInfo,
            string namespacePrefix)
        {
            var funcNameToMethodInfo = new Dictionary<string, MethodInfo>();
            var prefixToFieldsForClear = new Dictionary<string, List<FieldInfo>>();
            foreach (var filterInfo in rawVariableInfos.Select(rawVariableInfo =>
                    rawVariableInfo.PathPrefixToFilterInfo)
                .SelectMany(x => x))
            {
                var keyPrefix = filterInfo.Key;
                var valuePrefix = filterInfo.Value;
                // The name combines the key and the expression, so the same expression under one
                // prefix, used by several variables, is emitted once.
                var funcName = FilterInfo.GetFilterFuncName(keyPrefix, valuePrefix.OriginalExpression);
                if (!funcNameToMethodInfo.ContainsKey(funcName))
                {
                    var (method, cacheField) = BuildFilterFunction(
                        propertySet,
                        rawVarNameToFieldInfo,
                        funcName,
                        valuePrefix.Operation,
                        contextTypeBuilder,
                        pathPrefixToMultipleInfo,
                        namespacePrefix);

                    var currentPrefix = keyPrefix.Replace("/*", "");
                    if (!prefixToFieldsForClear.ContainsKey(currentPrefix))
                    {
                        prefixToFieldsForClear.Add(currentPrefix, new List<FieldInfo>());
                    }

                    prefixToFieldsForClear[currentPrefix].Add(cacheField);
                    funcNameToMethodInfo.Add(funcName, method);
                }
            }

            return new FilterFunctionsContainer(funcNameToMethodInfo, prefixToFieldsForClear);
        }

        /// <summary>
        /// Emits a bool method that evaluates the filter once and stores the result in a bool?
        /// field. It then returns that cached value until Clear resets the field to null.
        /// </summary>
        private (MethodInfo method, FieldInfo cacheCleaner) BuildFilterFunction(
            IPropertySet propertySet,
            Dictionary<string, FieldInfo> rawVarNameToFieldInfo,
            string funcName,
            IOperation filterOperation,
            TypeBuilder contextTypeBuilder,
            Dictionary<string, MultipleInfo> pathPrefixToMultipleInfo,
            string namespacePrefix)
        {
            var funcBuilder = contextTypeBuilder.DefineMethod(funcName, MethodAttributes.Public, typeof(bool),
                Type.EmptyTypes);
            var calculatedVariables = new HashSet<string>(propertySet.CalculatedVariableInfos.Select(v => v.Name));
            using (var il = new GroboIL(funcBuilder))
            {
                // The cache field carries the method's name; the type metadata allows a field and
                // a method to share a name.
                var cacheField = contextTypeBuilder.DefineField(funcName, typeof(bool?), FieldAttributes.Public);

                // The filter is compiled without mixed variables, filter map, plugins or regexes,
                // so it has raw and calculated variables available.
                var context = CompilationContext.Create(
                    il,
                    null,
                    rawVarNameToFieldInfo,
                    new Dictionary<string, (FieldInfo, string)>(),
                    propertySet,
                    pathPrefixToMultipleInfo,
                    namespacePrefix,
                    "",
                    null,
                    null,
                    null);

                var directlyUsedCalculatedVariables = filterOperation.GetDirectlyUsedVariables(propertySet)
                    .Where(calculatedVariables.Contains);
                context.InitializeCalculatedVariables(
                    directlyUsedCalculatedVariables,
                    operationCompilerFactory,
                    propertySet);

                // HasValue is called on the field's address because Nullable<bool> is a value type
                // and its getter needs a reference to the stored value.
                CompilerHelper.EmitIfThen(
                    il,
                    _il =>
                    {
                        _il.Ldarg(0);
                        _il.Ldflda(cacheField);
                        _il.Call(typeof(bool?).GetProperty("HasValue")?.GetMethod);
                        _il.EmitNot();
                    },
                    _il =>
                    {
                        // "this" goes on the stack before the operation, so Stfld has its target
                        // once the boolean result has been wrapped into bool?.
                        _il.Ldarg(0);
                        operationCompilerFactory.Compile(filterOperation, context);
                        _il.ConvertType(typeof(bool), typeof(bool?));
                        _il.Stfld(cacheField);
                    });
                // After the first evaluation the field holds a value, so the final conversion to
                // bool reads the cached result.
                il.Ldarg(0);
                il.Ldfld(cacheField);
                il.ConvertType(typeof(bool?), typeof(bool));
                il.Ret();

                return (funcBuilder, cacheField);
            }
        }

        /// <summary>
        /// Resets all per-item state of one prefix in this order: filter caches to null, list
        /// fields emptied, index fields to -1, other fields to null, then defaults such as count 0,
        /// and finally the force flag to false.
        /// </summary>
        private void BuildClear(
            MultipleInfo multipleInfo,
            Dictionary<string, List<FieldInfo>> pathPrefixToFilterCache,
            FieldInfo forceFlag,
            TypeBuilder contextTypeBuilder)
        {
            var funcBuilder = contextTypeBuilder.DefineMethod(multipleInfo.ClearMethodName, MethodAttributes.Public,
                typeof(void), Type.EmptyTypes);
            using (var il = new GroboIL(funcBuilder))
            {
                // A prefix without filters has no cache fields to reset.
                var filterFields = pathPrefixToFilterCache.ContainsKey(multipleInfo.PathPrefix)
                    ? pathPrefixToFilterCache[multipleInfo.PathPrefix]
                    : new List<FieldInfo>();
                foreach (var fieldInfo in filterFields)
                {
                    il.Ldarg(0);
                    // A default-initialized bool? local supplies the null value, since
                    // Nullable<bool> cannot be loaded as a null reference.
                    var local = il.DeclareLocal(typeof(bool?));
                    il.Ldloca(local);
                    il.Initobj(typeof(bool?));
                    il.Ldloc(local);
                    il.Stfld(fieldInfo);
                }

                foreach (var fieldInfoPath in multipleInfo.FieldsForClear)
                {
                    var fieldInfo = fieldInfoPath.FieldInfo;
                    il.Ldarg(0);
                    // Lists are emptied in place, so the instance created by the constructor is
                    // kept.
                    if (fieldInfo.FieldType.IsGenericType &&
                        fieldInfo.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        il.Ldfld(fieldInfo);
                        il.Call(fieldInfo.FieldType.GetMethod("Clear"));
                    }
                    else if (tokenizer.IsIndex(fieldInfoPath.Path))
                    {
                        // Index fields go back to -1, matching the constructor, so the next
                        // CountStartInc yields 0.
                        il.LoadDecimal(-1);
                        il.ConvertToNullable(typeof(decimal));
                        il.Stfld(fieldInfo);
                    }
                    else
                    {
                        il.LoadNull(fieldInfo.FieldType);
                        il.Stfld(fieldInfo);
                    }
                }

                // Defaults are applied after the null resets, so a field in both lists ends with
                // its default. A null default leaves the field as it was reset above.
                foreach (var valuePath in multipleInfo.FieldDefaults)
                {
                    var fieldInfo = valuePath.FieldInfo;
                    var value = valuePath.DefaultValue;
                    if (value != null)
                    {
                        il.Ldarg(0);
                        il.LoadNullableDecimal(value.Value);
                        il.Stfld(fieldInfo);
                    }
                }

                // Clearing the force flag lets the next force call run the attribute-only cooldown
                // functions again.
                il.Ldarg(0);
                il.Ldc_I4(0);
                il.Stfld(forceFlag);

                il.Ret();
            }
        }

        /// <summary>
        /// Emits the public constructor taking (IPluginInstanceProvider, GlobalContainer). It
        /// passes the container to ContextBase's non-public constructor, then sets the start values
        /// of the tree node, counts, lists, indexes and plugin fields.
        /// </summary>
        private void BuildContextCtor(
            FieldBuilder visitedTreeNodeFieldInfo,
            Type visitedTreeNodeType,
            List<FieldInfo> countFieldInfos,
            List<FieldInfo> privateSetFieldInfos,
            TypeBuilder contextTypeBuilder,
            List<FieldInfo> indexFieldInfos,
            List<FieldInfo> pluginFields)
        {
            var types = new[] {typeof(IPluginInstanceProvider), typeof(GlobalContainer)};
            var ctor = contextTypeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.HasThis, types);
            ctor.DefineParameter(1, ParameterAttributes.In, "pluginInstanceProvider");
            ctor.DefineParameter(2, ParameterAttributes.In, "globalContainer");
            using (var il = new GroboIL(ctor))
            {
                il.Ldarg(0);
                il.Ldarg(2);
                il.Call(typeof(ContextBase).GetConstructor(
                    BindingFlags.NonPublic | BindingFlags.Instance,
                    null,
                    new[] {typeof(GlobalContainer)},
                    new ParameterModifier[0]));

                il.Ldarg(0);
                // visitedTreeNodeType needs a public parameterless constructor, since
                // GetConstructor(Type.EmptyTypes) finds only public ones.
                il.Newobj(visitedTreeNodeType.GetConstructor(Type.EmptyTypes));
                il.Stfld(visitedTreeNodeFieldInfo);
                foreach (var fieldInfo in countFieldInfos)
                {
                    il.Ldarg(0);
                    il.LoadNullableDecimal(decimal.Zero);
                    il.Stfld(fieldInfo);
                }

                // Each list aggregate field gets a new instance of its declared type, so that type
                // also needs a public parameterless constructor.
                foreach (var fieldInfo in privateSetFieldInfos)
                {
                    il.Ldarg(0);
                    il.Newobj(fieldInfo.FieldType.GetConstructor(Type.EmptyTypes));
                    il.Stfld(fieldInfo);
                }

                foreach (var fieldInfo in indexFieldInfos)
                {
                    il.Ldarg(0);
                    il.LoadDecimal(-1);
                    il.ConvertToNullable(typeof(decimal));
                    il.Stfld(fieldInfo);
                }

                // Each plugin instance comes from IPluginInstanceProvider.Get, closed over the
                // field's plugin type and called on the first constructor argument.
                foreach (var fieldInfo in pluginFields)
                {
                    il.Ldarg(0);
                    il.Ldarg(1);
                    var method = typeof(IPluginInstanceProvider).GetMethod(nameof(IPluginInstanceProvider.Get))
                        ?.MakeGenericMethod(fieldInfo.FieldType);
                    il.Call(method);
                    il.Stfld(fieldInfo);
                }

                il.Ret();
            }
        }

        /// <summary>
        /// Emits Execute, which raises the properties of the whole scope tree once. After the first
        /// run IsPropertiesCalculated is true, and later calls skip the scope code.
        /// </summary>
        private void BuildExecute(
            IPropertySet propertySet,
            Dictionary<string, FieldInfo> rawVarNameToFieldInfo,
            Dictionary<string, (FieldInfo FieldInfo, string Path)> mixVarNameToFieldInfo,
            Dictionary<string, MultipleInfo> multipleInfos,
            TypeBuilder contextTypeBuilder,
            ModuleBuilder module,
            string namespacePrefix,
            Dictionary<string, FieldInfo> pluginToFieldInfo,
            Dictionary<string, FieldInfo> patternToRegexField)
        {
            var funcBuilder = contextTypeBuilder.DefineMethod("Execute", MethodAttributes.Public, typeof(void),
                Type.EmptyTypes);
            using (var il = new GroboIL(funcBuilder))
            {
                // IsPropertiesCalculated is a public field on ContextBase; the guard both reads
                // and sets it.
                var isCalculatedField = typeof(ContextBase).GetField("IsPropertiesCalculated");
                var compilationContext = CompilationContext.Create(
                    il,
                    module,
                    rawVarNameToFieldInfo,
                    mixVarNameToFieldInfo,
                    propertySet,
                    multipleInfos,
                    namespacePrefix,
                    "",
                    null,
                    pluginToFieldInfo,
                    patternToRegexField);
                // The calculated variables used directly by Gg-mode properties are set up ahead of
                // the guard.
                var directlyUsedCalculatedVariables =
                    propertySet.GetDirectlyUsedCalculatedVariables(PropertyCollectingMode.Gg);
                compilationContext.InitializeCalculatedVariables(
                    directlyUsedCalculatedVariables,
                    operationCompilerFactory,
                    propertySet);

                CompilerHelper.EmitIfThen(
                    il,
                    _il =>
                    {
                        _il.Ldarg(0);
                        _il.Ldfld(isCalculatedField);
                        _il.EmitNot();
                    },
                    _il =>
                    {
                        CompileScope(_il, propertySet.PropertiesScope, compilationContext);
                        _il.Ldarg(0);
                        _il.Ldc_I4(1);
                        _il.Stfld(isCalculatedField);
                    });
                il.Ret();
            }
        }

        /// <summary>
        /// Walks the scope tree recursively. Combined scopes compile their inner scopes in order,
        /// single and choose scopes go to their own methods, and any other scope type stops
        /// emission with InvalidOperationException.
        /// </summary>
        private void CompileScope(
            GroboIL il,
            IPropertiesScope propertiesScope,
            ICompilationContext compilationContext)
        {
            switch (propertiesScope)
            {
                case CombinedPropertiesScope combinedPropertiesScope:
                    foreach (var scope in combinedPropertiesScope.InnerScopes)
                    {
                        CompileScope(il, scope, compilationContext);
                    }

                    break;

                case SinglePropertyScope singlePropertyScope:
                    CompileSinglePropertyScope(il, singlePropertyScope, compilationContext);
                    break;

                case ChoosePropertiesScope choosePropertyScope:
                    CompilePropertiesChooseScope(il, choosePropertyScope, compilationContext);
                    break;
                default:
                    throw new InvalidOperationException($"Не известный PropertiesScope: {propertiesScope}");
            }
        }

        /// <summary>
        /// Single mode raises one value and All mode raises one property per element. Other modes,
        /// such as Cooldown, which BuildCooldownFunctions handles, emit nothing here.
        /// </summary>
        private void CompileSinglePropertyScope(
            GroboIL il,
            SinglePropertyScope singlePropertyScope,
            ICompilationContext compilationContext)
        {
            if (singlePropertyScope.PropertyInfo.Mode == PropertyCollectingMode.Single)
            {
                RaiseProperty(il, singlePropertyScope.PropertyInfo, compilationContext);
            }

            if (singlePropertyScope.PropertyInfo.Mode == PropertyCollectingMode.All)
            {
                RaiseProperties(il, singlePropertyScope.PropertyInfo, compilationContext);
            }
        }

        /// <summary>
        /// Compiles the cases like an if / else-if chain: the first case whose condition is true
        /// raises its properties and jumps to end. A case without a condition runs unconditionally,
        /// so any cases after it are never reached.
        /// </summary>
        private void CompilePropertiesChooseScope(
            GroboIL il,
            ChoosePropertiesScope choosePropertiesScope,
            ICompilationContext compilationContext)
        {
            var cases = choosePropertiesScope.Cases;
            // The end label is shared by all cases, while each case gets fresh true and false
            // labels.
            var end = il.DefineLabel("end", true);
            foreach (var op in cases)
            {
                var condition = op.Condition;
                var properties = op.Properties;
                var trueLabel = il.DefineLabel("true", true);
                var falseLabel = il.DefineLabel("false", true);


                if (condition != null)
                {
                    // The condition must compile to a boolean; this is checked at emission time.
                    var resultType = operationCompilerFactory.Compile(condition, compilationContext);
                    if (resultType != OperationResult.Bool)
                    {
                        throw new InvalidOperationException(
                            $"Результат операции 'if' должен быть 'boolean', но был '{resultType}'");
                    }

                    il.Brtrue(trueLabel);
                    il.Br(falseLabel);
                }

                // A case without a condition reaches this point by falling through.
                il.MarkLabel(trueLabel);
                foreach (var propertyInfo in properties)
                {
                    RaiseProperty(il, propertyInfo, compilationContext);
                }

                // After a taken case, jumps past the remaining cases; falseLabel continues with
                // the next case's condition.
                il.Br(end);
                il.MarkLabel(falseLabel);
            }

            il.MarkLabel(end);
        }

        /// <summary>
        /// Compiles the property's value onto the stack, then raises it using the resulting type.
        /// </summary>
        private void RaiseProperty(GroboIL il, IPropertyInfo propertyInfo, ICompilationContext compilationContext)
        {
            var resultType = operationCompilerFactory.Compile(propertyInfo.RootOperation, compilationContext);
            RaiseProperty(il, resultType.ToType(), propertyInfo, compilationContext);
        }

        /// <summary>
        /// Stores the value in a local and raises a Property only when the value is non-null or the
        /// property allows null. The Property gets the evaluated name template, the value converted
        /// to string, and the description or null.
        /// </summary>
        private void RaiseProperty(
            GroboIL il,
            Type resultType,
            IPropertyInfo propertyInfo,
            ICompilationContext compilationContext)
        {
            // результат операции доступен в значении на стеке
            var localValue = il.DeclareLocal(resultType);

            il.Stloc(localValue);

            il.EmitIfThen(
                () =>
                {
                    // With AllowNull the condition is a constant true, so null values are raised
                    // too.
                    if (!propertyInfo.AllowNull)
                    {
                        il.IsNotNull(resultType, localValue);
                    }
                    else
                    {
                        il.Ldc_I4(1);
                    }
                },
                () =>
                {
                    // "this" is loaded first as the receiver of ContextBase.RaiseProperty; the
                    // three strings that follow are the arguments of the Property constructor, in
                    // that order.
                    il.Ldarg(0);
                    operationCompilerFactory.Compile(
                        FormatOperationParser.CreateFromTemplate(propertyInfo.Name),
                        compilationContext);
                    il.Ldloc(localValue);
                    il.ConvertType(resultType, typeof(string));
                    if (propertyInfo.Description != null)
                    {
                        il.Ldstr(propertyInfo.Description);
                    }
                    else
                    {
                        il.Ldnull();
                    }

                    il.Newobj(typeof(Property).GetConstructor(new[] {typeof(string), typeof(string), typeof(string)}));
                    il.Call(typeof(ContextBase).GetMethod(nameof(ContextBase.RaiseProperty)));
                });
        }

        /// <summary>
        /// Raises one property per element of an enumerable result, and nothing when the result is
        /// null. Elements typed object are serialized to JSON, other elements are converted to
        /// string, and each goes through the same null check as a single property.
        /// </summary>
        private void RaiseProperties(GroboIL il, IPropertyInfo propertyInfo, ICompilationContext compilationContext)
        {
            var resultType = operationCompilerFactory.Compile(propertyInfo.RootOperation, compilationContext);
            // This check runs at emission time; a result type that does not implement IEnumerable
            // stops compilation.
            if (!typeof(IEnumerable).IsAssignableFrom(resultType.RealType))
            {
                throw new InvalidOperationException(
                    $"{resultType.RealType} не реализует {nameof(IEnumerable)}");
            }

            il.EmitIfThenElse(
                () =>
                {
                    // Dup keeps the collection on the stack for the else branch; the then branch
                    // pops it when it is null.
                    il.Dup();
                    il.IsNull(resultType.ToType());
                },
                () => { il.Pop(); },
                () =>
                {
                    // отслеживаем текущую позицию через индекс
                    var index = il.DeclareLocal(typeof(int));
                    il.Ldc_I4(0);
                    il.Stloc(index);
                    // The index local is handed to the compilation context before the loop.
                    // EmitIncrement advances it after each raised element, so it takes the values
                    // 0, 1, 2 and so on.
                    compilationContext.InitializeIndex(index);

                    // GetEnumerator is resolved on the result's runtime type, and its return type
                    // decides how MoveNext, Current and Dispose are called.
                    var getEnumerator = resultType.RealType.GetMethod(nameof(List<object>.GetEnumerator));
                    var enumeratorType = getEnumerator.ReturnType;

                    il.Call(getEnumerator);
                    var enumeratorField = il.DeclareLocal(enumeratorType, "enumerator");
                    il.Stloc(enumeratorField);

                    // The enumerator is used through its address, so a struct enumerator such as
                    // List<T>.Enumerator is advanced in place rather than as a copy.
                    il.Ldloca(enumeratorField);

                    var moveNext = getEnumerator.ReturnType.GetMethod(nameof(List<object>.Enumerator.MoveNext));
                    il.Call(moveNext, enumeratorType);

                    var ret = il.DefineLabel("ret", true);

                    // An empty collection jumps straight to ret and raises nothing, but its
                    // enumerator is still disposed.
                    il.Brfalse(ret);

                    var cycleStart = il.DefineLabel("cycleStart", true);
                    il.MarkLabel(cycleStart);
                    il.Ldloca(enumeratorField);
                    var current = enumeratorType.GetProperty("Current",
                        BindingFlags.Instance | BindingFlags.Public);
                    il.Call(current.GetGetMethod(), enumeratorType);

                    var currentField =
                        il.DeclareLocal(current.GetMethod.ReturnType);
                    il.Stloc(currentField);

                    il.Ldloc(currentField);
                    // Elements declared as object are serialized with JsonHelper.SerializeObject;
                    // other element types are converted to string with ConvertType.
                    if (currentField.Type == typeof(object))
                    {
                        il.Call(HackHelpers.GetMethodDefinition((string s)
                            => JsonHelper.SerializeObject(s)));
                    }
                    else
                    {
                        il.ConvertType(currentField.Type, typeof(string));
                    }

                    // Reuses the single-value path with the string type, so AllowNull and the name
                    // template apply to each element.
                    RaiseProperty(il, typeof(string), propertyInfo, compilationContext);

                    il.EmitIncrement(index);

                    il.Ldloca(enumeratorField);
                    il.Call(moveNext, enumeratorType);
                    il.Brtrue(cycleStart);

                    // Reached after MoveNext returns false; Dispose is then called on the
                    // enumerator.
                    il.MarkLabel(ret);
                    il.Ldloca(enumeratorField);
                    il.Call(HackHelpers.GetMethodDefinition((IDisposable x) => x.Dispose()),
                        enumeratorType);
                });
        }
    }
}
