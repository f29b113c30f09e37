/*
 * Describes the result kind of a compiled operation together with the CLR type it stands for.
 * Well-known kinds are shared static instances, while Custom results carry an arbitrary type.
 * Equality, hashing and ToString all treat Custom differently from the other kinds: Custom results
 * match by their real type, and all others match by kind alone.
 */
using System;
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Common.Interoperability;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal partial class OperationResult
    {
        /// <summary>
        /// Shared instances let compilers compare results with ==, as AndOperationCompiler does
        /// with Bool.
        /// </summary>
        public static readonly OperationResult Bool = new OperationResult(OperationResultType.Bool, typeof(bool));
        
        public static readonly OperationResult NullableDecimal =
            new OperationResult(OperationResultType.NullableDecimal, typeof(decimal?));

        public static readonly OperationResult String = new OperationResult(OperationResultType.String, typeof(string));
        public static readonly OperationResult NullableInt = new OperationResult(OperationResultType.NullableInt, typeof(int?));
        public static readonly OperationResult Int = new OperationResult(OperationResultType.Int, typeof(int));

        public static readonly OperationResult NullableDate = new OperationResult(OperationResultType.NullableDate, typeof(DateTime?));
        
        public static readonly OperationResult PrivateSet =
            new OperationResult(OperationResultType.PrivateSet, typeof(List<string>));

        /// <summary>
        /// Unknown has no real type, so its RealType is null.
        /// </summary>
        public static readonly OperationResult Unknown = new OperationResult(OperationResultType.Unknown, null);
        public static readonly OperationResult JsonObject = new OperationResult(OperationResultType.JsonObject, typeof(JsonObject));
        public static readonly OperationResult JsonList = new OperationResult(OperationResultType.JsonList, typeof(JsonList));
        public static readonly OperationResult JsonHashSet = new OperationResult(OperationResultType.JsonHashSet, typeof(JsonHashSet));

        public OperationResult(OperationResultType operationResultType, Type realType)
        {
            OperationResultType = operationResultType;
            RealType = realType;
        }

        public OperationResultType OperationResultType { get; }
        public Type RealType { get; }

        /// <summary>
        /// Equal references, including two nulls, are equal, and a null on only one side is not.
        /// Two Custom values compare RealType, so Custom int equals Custom int but not Custom
        /// string. Otherwise only kinds are compared, so a Bool built with another type still
        /// equals Bool, and Custom never equals a non-Custom kind.
        /// </summary>
        public static bool operator ==(OperationResult operationResult1, OperationResult operationResult2)
        {
            if (ReferenceEquals(operationResult1, operationResult2))
            {
                return true;
            }

            if (operationResult1 is null || operationResult2 is null)
            {
                return false;
            }

            if (operationResult1.OperationResultType == OperationResultType.Custom && 
                operationResult2.OperationResultType == OperationResultType.Custom)
            {
                return operationResult1.RealType == operationResult2.RealType;
            }
            
            return operationResult1.OperationResultType == operationResult2.OperationResultType;
        }

        public static bool operator !=(OperationResult operationResult1, OperationResult operationResult2)
        {
            return !(operationResult1 == operationResult2);
        }

        /// <summary>
        /// Kept in line with ==: Custom hashes its real type (0 when it is null), and other kinds
        /// hash only the kind, so equal values hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (OperationResultType == OperationResultType.Custom)
            {
                return RealType != null ? RealType.GetHashCode() : 0;
            }

            return OperationResultType.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var operationResult = obj as OperationResult;
            // Null and objects of other types are unequal; everything else defers to ==.
            return operationResult != null && this == operationResult;
        }

        /// <summary>
        /// Well-known kinds print only their kind name, while Custom prints the pair, such as
        /// "(Custom, System.Int32)".
        /// </summary>
        public override string ToString()
        {
            if (OperationResultType != OperationResultType.Custom)
            {
                return OperationResultType.ToString();
            }

            return $"({OperationResultType}, {RealType})";
        }
    }
}
