// Stand-in for Vostok.Configuration (not served by any registry): binds a source's settings tree to
// a settings class. Public settable properties are matched to child nodes by name (ignoring case);
// values are parsed with the invariant culture (numbers, bool, enums, TimeSpan, Guid, Uri ...);
// class-typed properties bind recursively, arrays and lists from the child values. A property with
// no node keeps its default.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Vostok.Configuration.Abstractions;
using Vostok.Configuration.Abstractions.SettingsTree;

namespace Vostok.Configuration;

public class ConfigurationProvider : IConfigurationProvider
{
    private static readonly Lazy<ConfigurationProvider> DefaultProvider = new(() => new ConfigurationProvider());

    public static ConfigurationProvider Default => DefaultProvider.Value;

    public TSettings Get<TSettings>(IConfigurationSource source)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));
        // Reads the source and binds a new object on every call, with no caching; the library's
        // provider instead keeps the bound settings for each source and refreshes them when the
        // source changes.
        return (TSettings)Bind(typeof(TSettings), source.Get());
    }

    private static object Bind(Type type, ISettingsNode node)
    {
        if (IsScalar(type))
            return node?.Value == null ? DefaultOf(type) : Parse(type, node.Value);

        if (type.IsArray || type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type) && type.GetGenericArguments().Length == 1)
        {
            var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var items = (node?.Children ?? Enumerable.Empty<ISettingsNode>()).Select(c => Bind(elementType, c)).ToList();
            var array = Array.CreateInstance(elementType, items.Count);
            for (var i = 0; i < items.Count; i++)
                array.SetValue(items[i], i);
            return type.IsArray || type.IsAssignableFrom(array.GetType()) ? array : Activator.CreateInstance(type, array);
        }

        var result = Activator.CreateInstance(type);
        if (node == null)
            return result;
        foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
        {
            var child = node[property.Name];
            if (child != null)
                property.SetValue(result, Bind(property.PropertyType, child));
        }

        return result;
    }

    private static bool IsScalar(Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(TimeSpan) ||
               type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(Guid) || type == typeof(Uri);
    }

    private static object DefaultOf(Type type) => type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;

    private static object Parse(Type type, string value)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(string))
            return value;
        if (type.IsEnum)
            return Enum.Parse(type, value, true);
        if (type == typeof(TimeSpan))
            return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
        if (type == typeof(Uri))
            return new Uri(value, UriKind.RelativeOrAbsolute);
        if (type == typeof(Guid))
            return Guid.Parse(value);
        return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, value);
    }
}
