/*
 * Converts a parsed path whose steps may carry filter expressions into a PathContainer. The
 * container holds the slash-joined path, a map from each filtered path prefix to its filter, the
 * variables the filters read, and generated predicate functions. Visit walks the steps and builds
 * each filter's operation tree with expected type Bool, using the step's path as context. The
 * ExpressionToOperation overloads recurse over the expression tree, using GetType to infer one
 * operand type per binary node. They record raw variables and generated functions in collections
 * shared across the whole Visit call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.Forms.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar
{
    internal class Visitor : IVisitor
    {
        public PathContainer Visit(PathResult pathResult)
        {
            // fullPath and longPath grow identically; fullPath is the filter context, so each
            // filter sees the path up to and including its own step.
            var fullPath = "";
            var longPath = "";
            var listTokens = new List<TokenInfo>();
            // Keyed by variable name, so a variable used several times in the path's filters is
            // registered once.
            var rawVariableInfos = new Dictionary<string, IRawVariableInfo>();
            var functionCallInfos = new List<IFunctionInfo>();
            foreach (var token in pathResult.Tokens)
            {
                fullPath += "/" + token.Name;
                longPath += "/" + token.Name;
                // A filter on step B of /A/B/C is converted with context "/A/B".
                var filterInfo = token.Filter == null
                    ? null
                    : new FilterInfo(
                        ExpressionToOperation(token.Filter.Expression, Dto.Auxiliary.ValueType.Bool, fullPath, rawVariableInfos, functionCallInfos),
                        token.Filter.OriginalExpression);
                var tokenInfo = new TokenInfo(token.Name, filterInfo);
                listTokens.Add(tokenInfo);
            }

            var pathInfo = new PathInfo(listTokens);
            // GetFilters rebuilds the same prefixes from the TokenInfo list to key the filters.
            var filterInfos = GetFilters(pathInfo);
            return new PathContainer(longPath, filterInfos, rawVariableInfos.Values.ToList(), functionCallInfos);
        }

        private Dictionary<string, FilterInfo> GetFilters(PathInfo pathInfo)
        {
            var fullPath = "";
            var dictionaryFilters = new Dictionary<string, FilterInfo>();
            foreach (var token in pathInfo.Tokens)
            {
                fullPath += "/" + token.TokenName;
                if (token.FilterInfo != null)
                {
                    // Keys cannot collide, because each prefix is longer than the one before, so
                    // Add never meets a duplicate.
                    dictionaryFilters.Add(fullPath, token.FilterInfo);
                }
            }

            return dictionaryFilters;
        }

        /// <summary>
        /// Dispatches on the runtime type of the node, terminals first and then binary expressions;
        /// any other implementation throws NotSupportedException.
        /// </summary>
        private IOperation ExpressionToOperation(
            IExpressionResult expressionResult,
            Dto.Auxiliary.ValueType type,
            string context,
            Dictionary<string, IRawVariableInfo> rawVariableInfos,
            List<IFunctionInfo> functionCallInfos)
        {
            var rightExpression = expressionResult as ExpressionResult;
            var leftExpression = expressionResult as TerminalExpressionResult;
            if (leftExpression != null)
            {
                return ExpressionToOperation(leftExpression, type, context, rawVariableInfos);
            }
            if (rightExpression != null)
            {
                return ExpressionToOperation(rightExpression, context, rawVariableInfos, functionCallInfos);
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds a leaf operation. The parent node chooses type; Var and Variable leaves use it,
        /// while constants keep their own type.
        /// </summary>
        private IOperation ExpressionToOperation(TerminalExpressionResult terminalExpression, Dto.Auxiliary.ValueType type, string context, Dictionary<string, IRawVariableInfo> rawVariableInfos)
        {
            var expression = terminalExpression.Name;
            var operandType = GetType(terminalExpression);
            switch (operandType)
            {
                case Dto.Auxiliary.ValueType.PrivateSet:
                case Dto.Auxiliary.ValueType.Var:
                    var path = context + "/*/";
                    var basePath = path + terminalExpression.Name;
                    var privateSetSuffix = operandType == Dto.Auxiliary.ValueType.PrivateSet ? "List_" : "";
                    var beforeLastTokenContext = operandType == Dto.Auxiliary.ValueType.PrivateSet ? context + "/*" : string.Empty;
                    var privateSetValue = operandType == Dto.Auxiliary.ValueType.PrivateSet ? "list" : null;
                    var realType = operandType == Dto.Auxiliary.ValueType.PrivateSet ? Dto.Auxiliary.ValueType.PrivateSet : type;
                    var name = privateSetSuffix + basePath;
                    // The first use registers the raw variable; later uses of the same name only
                    // return a new VarOperation.
                    if (!rawVariableInfos.ContainsKey(name))
                    {
                        var modifiers = privateSetValue == null
                            ? new List<(string modifierName, string value)>()
                            : new List<(string, string)> {("list", beforeLastTokenContext)};
                        var rawVariableInfo = new RawVariableInfo(name, basePath, new Dictionary<string, FilterInfo>(), true, modifiers, path);
                        rawVariableInfos.Add(name, rawVariableInfo);
                    }
                    return new VarOperation(name, realType, beforeLastTokenContext, privateSetValue);
                case Dto.Auxiliary.ValueType.Variable:
                    // Variable text starts with '%', which is dropped, so "%x" becomes x; no raw
                    // variable is registered for it.
                    return new VarOperation(terminalExpression.Name.Substring(1), type, "", null);
                case Dto.Auxiliary.ValueType.String:
                    // Every single quote is removed, not only the enclosing pair.
                    return new ConstOperation(new OperationResult {stringValue = expression.Replace("'", "")}, Dto.Auxiliary.ValueType.String);
                case Dto.Auxiliary.ValueType.Decimal:
                    // The result is not checked because GetType classifies text as Decimal only
                    // when TryParseDecimal succeeds.
                    DecimalParser.TryParseDecimal(expression, out var decimalValue);
                    return new ConstOperation(new OperationResult {decimalValue = decimalValue}, Dto.Auxiliary.ValueType.Decimal);
                default:
                    throw new NotSupportedException($"Не поддерживается тип {operandType} в фильтрах");
            }
        }

        /// <summary>
        /// Builds a binary operation, converting both operands with the one type inferred for this
        /// node. In a non-logic node comparing a Var with a Decimal constant, the Var gets type
        /// Decimal.
        /// </summary>
        private IOperation ExpressionToOperation(ExpressionResult expression,
            string context,
            Dictionary<string, IRawVariableInfo> rawVariableInfos,
            List<IFunctionInfo> functionCallInfos)
        {
            var type = GetType(expression);
            var operation1 = ExpressionToOperation(expression.Operands[0], type, context, rawVariableInfos, functionCallInfos);
            var operation2 = ExpressionToOperation(expression.Operands[1], type, context, rawVariableInfos, functionCallInfos);
            // A comparison whose left side is a PrivateSet variable is not built directly; the
            // comparison is moved into a generated one-parameter predicate.
            if (expression.OperationType.IsCompare() && operation1 is VarOperation var && var.Type == Dto.Auxiliary.ValueType.PrivateSet)
            {
                // The Guid keeps each generated function name unique, even across identical
                // filters.
                var predicateFuncName = "Func_name_" + Guid.NewGuid();
                var arg = new VarOperation(FunctionParameter.ServiceParamName, type, "", null);
                var innerOperation = ResultOperation(expression.OperationType, arg, operation2);
                var predicateFunc = new FunctionInfo(predicateFuncName, new IFunctionParameter[] {new FunctionParameter(FunctionParameter.ServiceParamName, type)}, innerOperation);
                functionCallInfos.Add(predicateFunc);
                // The predicate body compares the service parameter with the right operand; the
                // result pairs a call to that predicate with the set variable in an AnyOperation.
                return new AnyOperation(new CallOperation(predicateFuncName, new List<IOperation> {arg}), var);
            }

            return ResultOperation(expression.OperationType, operation1, operation2);
        }

        /// <summary>
        /// Maps operators one to one; And and Or take two-element lists, and NEq is built as Not
        /// over Eq.
        /// </summary>
        private static IOperation ResultOperation(OperationType operation, IOperation operation1, IOperation operation2)
        {
            switch (operation)
            {
                case OperationType.And:
                    return new AndOperation(new List<IOperation> {operation1, operation2});
                case OperationType.Or:
                    return new OrOperation(new List<IOperation> {operation1, operation2});
                case OperationType.Eq:
                    return new EqOperation(operation1, operation2);
                case OperationType.Le:
                    return new LeOperation(operation1, operation2);
                case OperationType.Lt:
                    return new LtOperation(operation1, operation2);
                case OperationType.Ge:
                    return new GeOperation(operation1, operation2);
                case OperationType.Gt:
                    return new GtOperation(operation1, operation2);
                case OperationType.NEq:
                    return new NotOperation(new EqOperation(operation1, operation2));
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Same runtime-type dispatch as the ExpressionToOperation overload above.
        /// </summary>
        private Dto.Auxiliary.ValueType GetType(IExpressionResult expressionResult)
        {
            var rightExpression = expressionResult as ExpressionResult;
            var leftExpression = expressionResult as TerminalExpressionResult;
            if (leftExpression != null)
            {
                return GetType(leftExpression);
            }
            if (rightExpression != null)
            {
                return GetType(rightExpression);
            }
            throw new NotSupportedException();
        }

        private Dto.Auxiliary.ValueType GetType(ExpressionResult expressionResult)
        {
            // Logic nodes are Bool, so their leaf operands are converted with type Bool.
            if (expressionResult.OperationType.IsLogic())
            {
                return Dto.Auxiliary.ValueType.Bool;
            }
            var type1 = GetType(expressionResult.Operands[0]);
            var type2 = GetType(expressionResult.Operands[1]);
            // A PrivateSet on the left takes the right operand's type, so PrivateSet vs Decimal
            // gives Decimal; this check runs before the alias rules.
            if (type1 == Dto.Auxiliary.ValueType.PrivateSet)
            {
                return type2;
            }
            // String is the fallback when both sides are aliases (Var vs Variable) or both are
            // concrete but different (String vs Decimal).
            if (UnableToDetermineType(type1, type2))
            {
                return Dto.Auxiliary.ValueType.String;
            }
            // An alias on the left adopts the right type, so Var vs Decimal gives Decimal.
            if (type1 == Dto.Auxiliary.ValueType.Var || type1 == Dto.Auxiliary.ValueType.Variable)
            {
                return type2;
            }
            // Reached when the types are equal or only the right side is an alias, so Decimal vs
            // Var gives Decimal.
            return type1;
        }

        private static bool UnableToDetermineType(Dto.Auxiliary.ValueType type1, Dto.Auxiliary.ValueType type2)
        {
            Dto.Auxiliary.ValueType[] aliases = {Dto.Auxiliary.ValueType.Var, Dto.Auxiliary.ValueType.Variable};
            // && binds tighter than ||, so this reads as both aliases, or neither an alias with
            // the types differing.
            return aliases.Contains(type1) && aliases.Contains(type2) || !aliases.Contains(type1) && !aliases.Contains(type2) && type1 != type2;
        }

        /// <summary>
        /// Classifies a leaf by its text, and the order of checks matters: text starting with a
        /// quote is String even if the rest looks like a number.
        /// </summary>
        private Dto.Auxiliary.ValueType GetType(TerminalExpressionResult terminalExpression)
        {
            var expression = terminalExpression.Name;
            if (expression.StartsWith("%"))
            {
                return Dto.Auxiliary.ValueType.Variable;
            }
            if (expression.StartsWith("'"))
            {
                return Dto.Auxiliary.ValueType.String;
            }
            if (DecimalParser.TryParseDecimal(expression, out _))
            {
                return Dto.Auxiliary.ValueType.Decimal;
            }
            // Text not matched above becomes PrivateSet if it contains '*', and Var otherwise.
            return !expression.Contains("*") ? Dto.Auxiliary.ValueType.Var : Dto.Auxiliary.ValueType.PrivateSet;
        }
    }
}
