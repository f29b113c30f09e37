/*
 * Obsolete holder for a list of operation names; OperationsGroupOperations has the same
 * single-list shape.
 */
using System;
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    [Obsolete("Используйте OperationsGroupOperations")]
    public class JobOperations
    {
        public List<string> Operations { get; set; }
    }
}
