// TelnoVik.LIT.KELite.Tools.EnumDescription: human-readable names of enum values, read from [EnumDescription] on the value.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace TelnoVik.LIT.KELite.Tools.EnumDescription
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public static class EnumDescriptor
    {
        private static readonly ConcurrentDictionary<Enum, string> cache = new ConcurrentDictionary<Enum, string>();

        /// <summary>The value's [EnumDescription] text; the name of the member first declared with the value when it has none.</summary>
        public static string GetEnumDescription(Enum value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            return cache.GetOrAdd(value, v =>
            {
                // The first member declared with this value, so an alias (Ms = MsSql) never answers for its member.
                var field = v.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => v.Equals(f.GetValue(null)));
                var attribute = field?.GetCustomAttribute<EnumDescriptionAttribute>();
                return attribute != null ? attribute.Description : field?.Name ?? v.ToString();
            });
        }

        /// <summary>The value whose description is the given text.</summary>
        public static T GetEnumValue<T>(string description) where T : struct
        {
            foreach (T value in Enum.GetValues(typeof(T)))
                if (GetEnumDescription((Enum)(object)value) == description) return value;
            throw new ArgumentException($"No {typeof(T).Name} value is described as '{description}'");
        }

        /// <summary>One description for each distinct value (an alias is not listed again).</summary>
        public static string[] GetEnumDescriptions(Type enumType) =>
            Enum.GetValues(enumType).Cast<Enum>().Distinct().Select(GetEnumDescription).ToArray();
    }

    public static class EnumDescriptionExtensions
    {
        public static string GetEnumDescription(this Enum value) => EnumDescriptor.GetEnumDescription(value);
    }
}
