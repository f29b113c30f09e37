/*
 * Picks the concrete price type before deserializing: the whole object is buffered, its
 * BasePriceType chooses which empty subtype to create, and the buffered JSON then fills it.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.TariffPolicy
{
    /// <summary>
    /// Reads an ApiBasePrice as the subtype its BasePriceType names: Fix gives ApiFixBasePrice, Open
    /// gives ApiOpenBasePrice. Writing is left to the default serializer.
    /// </summary>
    public class ApiBasePriceSerializer : JsonConverter
    {
        /// <summary>
        /// With CanWrite false, Json.NET writes these values itself, so WriteJson is not reached.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => typeof(ApiBasePrice).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var item = JObject.Load(reader);
            // The property name is matched ignoring case; a missing one throws.
            if (!item.TryGetValue(nameof(ApiBasePrice.BasePriceType), StringComparison.OrdinalIgnoreCase, out var typeToken))
                throw new JsonSerializationException("ApiBasePrice has no BasePriceType");
            // Converted with the same serializer, so its enum settings apply; any value other than
            // Fix or Open throws.
            ApiBasePrice price = typeToken.ToObject<ApiBasePriceType>(serializer) switch
            {
                ApiBasePriceType.Fix => new ApiFixBasePrice(),
                ApiBasePriceType.Open => new ApiOpenBasePrice(),
                var other => throw new JsonSerializationException("Unknown BasePriceType " + other),
            };
            // A fresh reader over the buffered object is needed because the original reader has
            // already moved past it.
            serializer.Populate(item.CreateReader(), price);
            return price;
        }
    }
}
