/*
 * Converts a NodaTime Period to and from a JSON object with one property per unit, from years down
 * to nanoseconds. Reading collects the object's properties, treats missing ones as zero, and
 * passes all ten values to a non-public ten-parameter Period constructor found once by reflection
 * in a static initializer. JsonPropertyHelper, shared with the interval converter, does each
 * property read and write.
 */
using System;
using System.Linq;
using System.Reflection;

using JetBrains.Annotations;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using NodaTime;

namespace TelnoVik.Billy.Core.Serialization.NodaTime
{
    [ConverterRegistration]
    internal class PeriodConverter : JsonConverter<Period>
    {
        public override void WriteJson(JsonWriter writer, [CanBeNull] Period value, JsonSerializer serializer)
        {
            if (value != null)
            {
                writer.WriteStartObject();
                JsonPropertyHelper.WriteProperty(writer, "years", value.Years);
                JsonPropertyHelper.WriteProperty(writer, "months", value.Months);
                JsonPropertyHelper.WriteProperty(writer, "weeks", value.Weeks);
                JsonPropertyHelper.WriteProperty(writer, "days", value.Days);
                JsonPropertyHelper.WriteProperty(writer, "hours", value.Hours);
                JsonPropertyHelper.WriteProperty(writer, "minutes", value.Minutes);
                JsonPropertyHelper.WriteProperty(writer, "seconds", value.Seconds);
                JsonPropertyHelper.WriteProperty(writer, "milliseconds", value.Milliseconds);
                JsonPropertyHelper.WriteProperty(writer, "ticks", value.Ticks);
                // The nanoseconds component is stored under "nanosDays", and ReadJson reads the
                // same name, so the two must change together.
                JsonPropertyHelper.WriteProperty(writer, "nanosDays", value.Nanoseconds);
                writer.WriteEndObject();
            }
            else
                writer.WriteNull();
        }

        [CanBeNull]
        public override Period ReadJson(JsonReader reader, Type objectType, [CanBeNull] Period existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Any non-object token, a JSON null included, returns existingValue, which is null
            // unless the caller supplied one.
            if (reader.TokenType != JsonToken.StartObject)
                return existingValue;

            var properties = JObject.Load(reader).Properties().ToDictionary(property => property.Name, property => property.Value);
            // Date units are read as int and time units as long, matching the boxed argument
            // types; a missing unit reads as 0, so {"days": 3} becomes a period of three days.
            var years = JsonPropertyHelper.ReadProperty<int>(properties, "years");
            var months = JsonPropertyHelper.ReadProperty<int>(properties, "months");
            var weeks = JsonPropertyHelper.ReadProperty<int>(properties, "weeks");
            var days = JsonPropertyHelper.ReadProperty<int>(properties, "days");
            var hours = JsonPropertyHelper.ReadProperty<long>(properties, "hours");
            var minutes = JsonPropertyHelper.ReadProperty<long>(properties, "minutes");
            var seconds = JsonPropertyHelper.ReadProperty<long>(properties, "seconds");
            var milliseconds = JsonPropertyHelper.ReadProperty<long>(properties, "milliseconds");
            var ticks = JsonPropertyHelper.ReadProperty<long>(properties, "ticks");
            var nanos = JsonPropertyHelper.ReadProperty<long>(properties, "nanosDays");
            // The argument order follows the constructor: years, months, weeks, days, hours,
            // minutes, seconds, milliseconds, ticks, nanoseconds.
            return periodContructor.Invoke(new object[]
                       {
                           years, months, weeks, days,
                           hours, minutes, seconds, milliseconds, ticks, nanos
                       }) as Period
                   ??
                   throw new InvalidOperationException("Can't create period");
        }

        /// <summary>
        /// Chosen by parameter count alone, the first non-public ten-parameter constructor; if none
        /// exists the static initializer throws when the converter is first used.
        /// </summary>
        private static readonly ConstructorInfo periodContructor = typeof(Period)
                                                                       .GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)
                                                                       .FirstOrDefault(info => info.GetParameters().Length == 10) ??
                                                                   throw new InvalidOperationException("Can't find Period Constructor");
    }
}
