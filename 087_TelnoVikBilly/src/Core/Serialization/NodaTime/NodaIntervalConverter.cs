/*
 * Converts a nullable NodaTime Interval to and from a JSON object holding a presence bitmask and,
 * for each bounded endpoint, whole days plus nanosecond-of-day since the epoch. Writing reads the
 * non-public TimeSinceEpoch of each Instant. Reading checks the numbers, rebuilds a Duration
 * through a non-public constructor and turns it into an Instant through a non-public factory.
 * Every reflected member is looked up once in static initializers, so if one is missing the
 * converter fails on first use. JsonPropertyHelper supplies the property reads and writes shared
 * with PeriodConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using NodaTime;

namespace TelnoVik.Billy.Core.Serialization.NodaTime
{
    [ConverterRegistration]
    internal class NullableIntervalConverter : JsonConverter<System.Nullable<Interval>>
    {
        public override void WriteJson(JsonWriter writer, System.Nullable<Interval> value, JsonSerializer serializer)
        {
            if (value.HasValue)
            {
                writer.WriteStartObject();
                // Bit 1 marks a start and bit 2 an end, so a fully bounded interval writes 3, one
                // open only at its end writes 1 and an unbounded one writes 0; endpoint fields
                // follow only for set bits.
                JsonPropertyHelper.WriteProperty(writer, "presence", (byte)((value.Value.HasStart ? startPresenceFlag : 0) | (value.Value.HasEnd ? endPresenceFlag : 0)));
                
                Duration durationSinceEpoch;
                if (value.Value.HasStart)
                {
                    durationSinceEpoch = (Duration)(intervalTimeSinceEpochProperty.GetValue(value.Value.Start) ??
                                                    throw new InvalidOperationException("Can't get Start TimeSinceEpoch"));
                    JsonPropertyHelper.WriteProperty(writer, "startDays", durationSinceEpoch.Days);
                    JsonPropertyHelper.WriteProperty(writer, "startNanoOfDay", durationSinceEpoch.NanosecondOfDay);
                }

                if (value.Value.HasEnd)
                {
                    durationSinceEpoch = (Duration)(intervalTimeSinceEpochProperty.GetValue(value.Value.End) ??
                                                    throw new InvalidOperationException("Can't get End TimeSinceEpoch"));
                    JsonPropertyHelper.WriteProperty(writer, "endDays", durationSinceEpoch.Days);
                    JsonPropertyHelper.WriteProperty(writer, "endNanoOfDay", durationSinceEpoch.NanosecondOfDay);
                }
                writer.WriteEndObject();
            }
            else
                writer.WriteNull();
        }

        public override System.Nullable<Interval> ReadJson(JsonReader reader, Type objectType, System.Nullable<Interval> existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Any token other than an object, a JSON null included, returns existingValue, which
            // is null unless the caller supplied one.
            if (reader.TokenType != JsonToken.StartObject)
                return existingValue;

            var properties = JObject.Load(reader).Properties().ToDictionary(property => property.Name, property => property.Value);
            // A missing property reads as 0, so an object without "presence" becomes an interval
            // open on both sides.
            var presence = JsonPropertyHelper.ReadProperty<byte>(properties, "presence");
            var startDays = JsonPropertyHelper.ReadProperty<int>(properties, "startDays");
            var startNanoOfDay = JsonPropertyHelper.ReadProperty<long>(properties, "startNanoOfDay");
            // An absent start becomes the non-public BeforeMinValue and an absent end
            // AfterMaxValue, which is how an open side is represented; the day fields of an absent
            // side are read but ignored.
            Instant start = ((presence & startPresenceFlag) == 0) ? beforeMinValue : CreateFromDuration(CreateDuration(startDays, startNanoOfDay));

            var endDays = JsonPropertyHelper.ReadProperty<int>(properties, "endDays");
            var endNanoOfDay = JsonPropertyHelper.ReadProperty<long>(properties, "endNanoOfDay");
            Instant end = ((presence & endPresenceFlag) == 0) ? afterMaxValue : CreateFromDuration(CreateDuration(endDays, endNanoOfDay));

            // Data whose end precedes its start is rejected; equal endpoints are allowed and give
            // an empty interval.
            if (end < start)
                throw new ArgumentException("Serialization data contains end before start");

            return new Interval(start, end);
        }

        private Instant CreateFromDuration(Duration duration)
        {
            // FromUntrustedDuration is static, so it is invoked with a null target.
            var invoke = fromUntrustedDurationMethod.Invoke(null, new object[] {duration});
            if (invoke is Instant instant)
                return instant;
            throw new InvalidOperationException("Can't create instant");
        }

        /// <summary>
        /// Both parts are bounds-checked before the non-public constructor sees them: days must lie
        /// in [-16777216, 16777215] and nanoOfDay in [0, NanosecondsPerDay), so 86400000000000 is
        /// rejected while 86399999999999 passes.
        /// </summary>
        private Duration CreateDuration(int days, long nanoOfDay)
        {
            if (days < minDays || days > maxDays)
                throw new ArgumentException("Serialized value contains a 'days' value which is out of range");
            if (nanoOfDay < 0 || nanoOfDay >= NodaConstants.NanosecondsPerDay)
                throw new ArgumentException("Serialized value contains a 'nanosecond-of-day' value which is out of range");

            // Arguments are boxed as int and long in the order days, nanoOfDay, for the
            // two-parameter constructor picked below.
            var invoke = durationContructor.Invoke(new object[]{days, nanoOfDay});
            if (invoke is Duration duration)
                return duration;
            throw new InvalidOperationException("Can't create Duration");
        }

        private const int startPresenceFlag = 1;
        private const int endPresenceFlag = 2;
        private const int minDays = -16777216;
        private const int maxDays = 16777215;

        private static readonly PropertyInfo intervalTimeSinceEpochProperty = typeof(Instant).GetProperty("TimeSinceEpoch", BindingFlags.NonPublic | BindingFlags.Instance) ??
                                                                              throw new InvalidOperationException("Can't find Instant TimeSinceEpoch property");

        /// <summary>
        /// Chosen by parameter count alone: the first non-public constructor with two parameters.
        /// </summary>
        private static readonly ConstructorInfo durationContructor = typeof(Duration)
                                                                         .GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)
                                                                         .FirstOrDefault(info => info.GetParameters().Length == 2) ??
                                                                     throw new InvalidOperationException("Can't find Duration Constructor");

        private static readonly MethodInfo fromUntrustedDurationMethod = typeof(Instant).GetMethod("FromUntrustedDuration", BindingFlags.Static | BindingFlags.NonPublic) ??
                                                                         throw new InvalidOperationException("Can't find Instant FromUntrustedDuration method");

        private static readonly Instant beforeMinValue = (Instant)(typeof(Instant).GetField("BeforeMinValue", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null) ??
                                                                   throw new InvalidOperationException("Can't find Instant BeforeMinValue"));

        private static readonly Instant afterMaxValue = (Instant)(typeof(Instant).GetField("AfterMaxValue", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null) ??
                                                                  throw new InvalidOperationException("Can't find Instant AfterMaxValue"));
    }

    internal static class JsonPropertyHelper
    {
        /// <summary>
        /// A missing name yields default(T), which is 0 for the numeric reads above, rather than an
        /// error; a present token is converted to T by Value&lt;T&gt;.
        /// </summary>
        public static T ReadProperty<T>(Dictionary<string, JToken> properties, string propertyName)
        {
            if (properties.TryGetValue(propertyName, out var value))
                return value.Value<T>();
            return default;
        }

        public static void WriteProperty<T>(JsonWriter writer, string propertyName, T propertyValue)
        {
            writer.WritePropertyName(propertyName);
            writer.WriteValue(propertyValue);
        }
    }
}
