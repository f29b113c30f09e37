/*
 * Models a permission action as one named operation or one named operations group; both subclasses
 * have internal constructors, and JSON handling goes through the converter named on the base
 * class.
 */
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    [JsonConverter(typeof(PermissionActionJsonConverter))]
    public abstract class Action
    {
        protected Action()
        {}
    }

    public class OperationAction : Action
    {
        internal OperationAction(string operation)
        {
            Operation = operation;
        }

        public string Operation { get; }
    }

    public class OperationsGroupAction : Action
    {
        internal OperationsGroupAction(string operationsGroup)
        {
            OperationsGroup = operationsGroup;
        }

        public string OperationsGroup { get; }
    }
}
