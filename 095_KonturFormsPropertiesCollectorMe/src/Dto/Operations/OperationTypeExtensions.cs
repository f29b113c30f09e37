/*
 * Classifies OperationType values by HashSet membership. IsCompare covers Eq, Le, Lt, Ge, Gt and
 * NEq, and IsLogic covers And and Or. Every other value, Not included, returns false from both, so
 * a new comparison or logic tag must be added to its set to be recognised.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal static class OperationTypeExtensions
    {
        public static bool IsCompare(this OperationType operation) => compareOperations.Contains(operation);

        public static bool IsLogic(this OperationType operation) => logicOperations.Contains(operation);

        private static readonly HashSet<OperationType> compareOperations = new HashSet<OperationType>
        {
            OperationType.Eq,
            OperationType.Le,
            OperationType.Lt,
            OperationType.Ge,
            OperationType.Gt,
            OperationType.NEq
        };

        private static readonly HashSet<OperationType> logicOperations = new HashSet<OperationType>
        {
            OperationType.And,
            OperationType.Or
        };
    }
}
