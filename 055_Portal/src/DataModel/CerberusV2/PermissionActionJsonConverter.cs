/*
 * Read-only converter that turns a JSON object into an action naming exactly one operation or one
 * operations group. It reads both properties and rejects objects that set neither or both. It then
 * builds an OperationAction or an OperationsGroupAction.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Portal.DataModel.Common.Serialization.Json;

namespace Portal.DataModel.CerberusV2
{
    internal class PermissionActionJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null becomes a null action before JObject.Load is reached.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var obj = JObject.Load(reader);
            if (obj == null)
            {
                return null;
            }

            var operation = obj.GetStringOrNull("Operation");
            var operationsGroup = obj.GetStringOrNull("OperationsGroup");

            if (operation == null && operationsGroup == null)
            {
                throw new ArgumentOutOfRangeException(nameof(Action), "Any action isn't found");
            }

            // For example {"Operation":"a","OperationsGroup":"b"} is rejected, rather than one of
            // the two being preferred.
            if (operation != null && operationsGroup != null)
            {
                throw new ArgumentOutOfRangeException(nameof(Action), "Multiple action definitions");
            }

            // {"Operation":"read"} yields OperationAction("read"); past this point only a group
            // name can remain.
            if (operation != null)
            {
                return new OperationAction(operation);
            }

            return new OperationsGroupAction(operationsGroup);
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Action).IsAssignableFrom(objectType);
        }
    }
}
