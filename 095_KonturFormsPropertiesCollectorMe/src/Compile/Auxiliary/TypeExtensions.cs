/*
 * Translates between three descriptions of a value used while emitting code: a CLR System.Type, an
 * OperationResult describing what an emitted operation leaves on the stack, and a declared
 * ValueType. ToOperationResult and ToType(OperationResult) convert between CLR types and
 * OperationResult. The two ValueType conversions turn a declared type into one of those two forms.
 * The conversions do not cover the same sets of types: int and int? have an OperationResult here
 * but no ValueType, and PrivateSet and Variable have a CLR type but no OperationResult.
 */
using System;
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary
{
    internal static class TypeExtensions
    {
        /// <summary>
        /// Matching is by exact type identity, so plain decimal, DateTime, bool? or any subclass
        /// finds no predefined result and falls through to Custom.
        /// </summary>
        public static OperationResult ToOperationResult(this Type type)
        {
            if (type == typeof (bool))
            {
                return OperationResult.Bool;
            }
            if (type == typeof (string))
            {
                return OperationResult.String;
            }
            if (type == typeof (decimal?))
            {
                return OperationResult.NullableDecimal;
            }
            if (type == typeof (int?))
            {
                return OperationResult.NullableInt;
            }
            if (type == typeof (int))
            {
                return OperationResult.Int;
            }
            if (type == typeof (DateTime?))
            {
                return OperationResult.NullableDate;
            }
            // List<string> is reported as PrivateSet, the same CLR type that ToType(ValueType)
            // returns for ValueType.PrivateSet.
            if (type == typeof (List<string>))
            {
                return OperationResult.PrivateSet;
            }
            if (type == typeof(JsonHashSet))
            {
                return OperationResult.JsonHashSet;
            }
            if (type == typeof (JsonList))
            {
                return OperationResult.JsonList;
            }
            if (type == typeof (JsonObject))
            {
                return OperationResult.JsonObject;
            }
            // Any other type becomes a Custom result built from the type itself;
            // ToType(OperationResult) hands such a result back through RealType.
            return new OperationResult(OperationResultType.Custom, type);
        }

        /// <summary>
        /// Decimal and Fraction both map to NullableDecimal. Values with no case here, such as
        /// PrivateSet and Variable, produce OperationResult.Unknown instead of throwing, unlike
        /// ToType(ValueType).
        /// </summary>
        public static OperationResult ToOperationResultType(this ValueType type)
        {
            switch (type)
            {
                case ValueType.Text:
                    return OperationResult.String;
                case ValueType.Decimal:
                case ValueType.Fraction:
                    return OperationResult.NullableDecimal;
                case ValueType.Date:
                    return OperationResult.NullableDate;
                case ValueType.Bool:
                    return OperationResult.Bool;
                case ValueType.JsonObject:
                    return OperationResult.JsonObject;
                case ValueType.JsonList:
                    return OperationResult.JsonList;
                case ValueType.JsonHashSet:
                    return OperationResult.JsonHashSet;
                default:
                    return OperationResult.Unknown;
            }
        }

        /// <summary>
        /// Variable is represented as string, the same as Text. Decimal and Fraction both become
        /// decimal?. Any value without a case reaches the NotSupportedException below.
        /// </summary>
        public static Type ToType(this ValueType type)
        {
            switch (type)
            {
                case ValueType.Text:
                    return typeof (string);
                case ValueType.Decimal:
                case ValueType.Fraction:
                    return typeof (decimal?);
                case ValueType.Date:
                    return typeof (DateTime?);
                case ValueType.Bool:
                    return typeof (bool);
                case ValueType.PrivateSet:
                    return typeof (List<string>);
                case ValueType.Variable:
                    return typeof (string);
                case ValueType.JsonList:
                    return typeof (JsonList);
                case ValueType.JsonHashSet:
                    return typeof (JsonHashSet);
                case ValueType.JsonObject:
                    return typeof (JsonObject);
            }
            throw new NotSupportedException($"Not exists convertation from source type = {type} to System.Type");
        }

        /// <summary>
        /// Only Unknown is rejected, and every other result, Custom included, returns its RealType.
        /// For example, ToOperationResultType(ValueType.PrivateSet) gives Unknown, and passing that
        /// result here throws InvalidOperationException.
        /// </summary>
        public static Type ToType(this OperationResult type)
        {
            if (type.OperationResultType == OperationResultType.Unknown)
            {
                throw new InvalidOperationException($"Operation result type '{type}' is not supported");
            }

            return type.RealType;
        }
    }
}
