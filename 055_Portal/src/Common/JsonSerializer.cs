/*
 * Wraps one Newtonsoft serializer, built in the constructor with the Portal contract resolver, and
 * uses it for reading and writing both streams and strings. The static helpers bypass that
 * serializer and use JsonConvert defaults, so the resolver's rules do not apply to them. This
 * format does not support variable extraction.
 */
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Portal.DataModel.RequestBuilding;
using NewtonsoftSerializer = Newtonsoft.Json.JsonSerializer;

namespace Portal.Common
{
    /// <summary>
    /// The JSON serializer of the Portal requests and responses: camelCase names through the CamelCase
    /// resolver, [JsonName] renames a member, [JsonIgnoreIfNull] drops a null member from the output.
    /// With activateProperties, reading also fills properties whose setter is not public.
    /// omitClientNamespace is kept for the callers' settings; this serializer writes no type names, so
    /// there is no namespace to leave out.
    /// </summary>
    public class JsonSerializer : ISerializer
    {
        /// <summary>
        /// Shared default instance; on read it does not fill properties that lack a public setter.
        /// </summary>
        public static readonly JsonSerializer Instance = new JsonSerializer(false, false);

        private readonly NewtonsoftSerializer serializer;

        public JsonSerializer(bool activateProperties, bool omitClientNamespace)
        {
            ActivateProperties = activateProperties;
            OmitClientNamespace = omitClientNamespace;
            // Created once per instance and reused for every call, so its settings cannot change
            // after construction.
            serializer = NewtonsoftSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new PortalContractResolver(activateProperties)
            });
        }

        public bool ActivateProperties { get; }

        public bool OmitClientNamespace { get; }

        public string ContentType => "application/json";

        /// <summary>
        /// Uses JsonConvert's global defaults rather than the Portal resolver, so [JsonName] and
        /// [JsonIgnoreIfNull] have no effect here.
        /// </summary>
        public static string SerializeWithDefaultSettings(object item)
        {
            return JsonConvert.SerializeObject(item);
        }

        public static T DeserializeWithDefaultSettings<T>(string inputString)
        {
            return JsonConvert.DeserializeObject<T>(inputString);
        }

        public void Serialize<T>(T item, Stream outputStream)
        {
            // The writer is flushed but the caller's stream stays open.
            using (var writer = new StreamWriter(outputStream, new UTF8Encoding(false), 1024, true))
            {
                serializer.Serialize(writer, item, typeof(T));
            }
        }

        public string Serialize<T>(T item)
        {
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, item, typeof(T));
                return writer.ToString();
            }
        }

        public T Deserialize<T>(Stream inputStream)
        {
            // Disposing the JsonTextReader also closes its StreamReader and, with it, the caller's
            // stream, unlike Serialize, which leaves the stream open.
            using (var reader = new JsonTextReader(new StreamReader(inputStream, Encoding.UTF8)))
                return serializer.Deserialize<T>(reader);
        }

        public T Deserialize<T>(string inputString)
        {
            using (var reader = new JsonTextReader(new StringReader(inputString)))
                return serializer.Deserialize<T>(reader);
        }

        public ISerializedVariables CreateVariables(Stream inputStream)
        {
            // Always throws NotSupportedException; JSON bodies offer no named variables through
            // this interface.
            throw new System.NotSupportedException();
        }

        public ISerializedVariables CreateVariables(string inputString)
        {
            throw new System.NotSupportedException();
        }

        private class PortalContractResolver : CamelCase
        {
            private readonly bool activateProperties;

            public PortalContractResolver(bool activateProperties)
            {
                this.activateProperties = activateProperties;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                // Starts from the CamelCase base property, so a member without attributes keeps
                // the name the base resolver gives it.
                var property = base.CreateProperty(member, memberSerialization);

                var jsonName = member.GetCustomAttribute<Core.Json.JsonNameAttribute>(true);
                // An attribute with a null or empty name is ignored, and the base name stays.
                if (jsonName != null && !string.IsNullOrEmpty(jsonName.Name))
                    property.PropertyName = jsonName.Name;

                if (member.GetCustomAttribute<JsonIgnoreIfNullAttribute>(true) != null)
                    property.NullValueHandling = NullValueHandling.Ignore;

                // A property is made writable only if it has a setter of some visibility;
                // getter-only properties and fields stay as the base resolver left them. For
                // example, with activateProperties true, a property with a private setter is
                // filled on read.
                if (activateProperties && !property.Writable && member is PropertyInfo propertyInfo && propertyInfo.GetSetMethod(true) != null)
                    property.Writable = true;

                return property;
            }
        }
    }
}
