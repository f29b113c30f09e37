/*
 * Names an operations group and lists the operations it expands to; both are set once in the
 * constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class OperationsGroupOperations
    {
        public OperationsGroupOperations(
            string name,
            List<string> operations)
        {
            Name = name;
            Operations = operations;
        }

        public string Name { get; }

        public List<string> Operations { get; }
    }
}
