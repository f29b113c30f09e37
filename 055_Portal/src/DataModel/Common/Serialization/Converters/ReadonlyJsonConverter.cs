/*
 * Base for Newtonsoft converters that only read JSON. CanWrite is false, so the serializer does
 * not call WriteJson, which throws if called anyway.
 */
using System;
using Newtonsoft.Json;

namespace Portal.DataModel.Common.Serialization.Converters
{
    public abstract class ReadonlyJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanRead => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
