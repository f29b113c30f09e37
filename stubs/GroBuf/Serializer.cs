// Stand-in for GroBuf (not served by any registry): a binary serializer of objects by their data
// members, with only the members Billy's GroBufSerializer calls. The format is this stand-in's own:
// every value is a type tag followed by its payload; objects are written as (member name, value)
// pairs, so a reader with more or fewer members still reads what both sides know.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GroBuf.DataMembersExtracters;

namespace GroBuf
{
    public interface ISerializer
    {
        byte[] Serialize<T>(T obj);
        byte[] Serialize(Type type, object obj);
        T Deserialize<T>(byte[] data);
        object Deserialize(Type type, byte[] data);
    }

    [Flags]
    public enum GroBufOptions
    {
        None = 0,
        /// <summary>Objects with no member set are still written (otherwise they read back as null).</summary>
        WriteEmptyObjects = 1,
    }

    /// <summary>Custom serializer collection; none is supported here, so it must be null.</summary>
    public interface IGroBufCustomSerializerCollection
    {
    }

    public class Serializer : ISerializer
    {
        public Serializer(IDataMembersExtractor dataMembersExtractor, IGroBufCustomSerializerCollection customSerializerCollection = null, GroBufOptions options = GroBufOptions.None)
        {
            // customSerializerCollection is neither checked nor stored, so a non-null collection
            // is silently ignored, whereas GroBuf uses the serializers it supplies for the types
            // they cover.
            extractor = dataMembersExtractor ?? throw new ArgumentNullException(nameof(dataMembersExtractor));
            this.options = options;
        }

        public byte[] Serialize<T>(T obj) => Serialize(typeof(T), obj);

        public byte[] Serialize(Type type, object obj)
        {
            using var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                Write(writer, type, obj);
            return stream.ToArray();
        }

        public T Deserialize<T>(byte[] data) => (T)Deserialize(typeof(T), data);

        public object Deserialize(Type type, byte[] data)
        {
            if (data == null || data.Length == 0)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            using var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
            var value = Read(reader, type);
            return value == null && type.IsValueType ? Activator.CreateInstance(type) : value;
        }

        private const byte Null = 0, Scalar = 1, Sequence = 2, Map = 3, Object = 4;

        private void Write(BinaryWriter w, Type type, object value)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                w.Write(Null);
                return;
            }
            if (type == typeof(object))
                type = value.GetType();
            if (IsScalar(type))
            {
                w.Write(Scalar);
                w.Write(ScalarToString(value));
                return;
            }
            if (value is IDictionary dictionary)
            {
                var (keyType, valueType) = DictionaryTypes(type);
                w.Write(Map);
                w.Write(dictionary.Count);
                foreach (DictionaryEntry entry in dictionary)
                {
                    Write(w, keyType, entry.Key);
                    Write(w, valueType, entry.Value);
                }
                return;
            }
            if (value is IEnumerable sequence)
            {
                var elementType = ElementType(type);
                var items = sequence.Cast<object>().ToList();
                w.Write(Sequence);
                w.Write(items.Count);
                foreach (var item in items)
                    Write(w, elementType, item);
                return;
            }
            var members = extractor.GetMembers(type)
                                   .Select(m => (m.Name, Type: MemberType(m), Value: GetValue(m, value)))
                                   .Where(m => m.Value != null)
                                   .ToList();
            if (members.Count == 0 && (options & GroBufOptions.WriteEmptyObjects) == 0)
            {
                w.Write(Null);
                return;
            }
            w.Write(Object);
            w.Write(members.Count);
            foreach (var member in members)
            {
                w.Write(member.Name);
                Write(w, member.Type, member.Value);
            }
        }

        private object Read(BinaryReader r, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            switch (r.ReadByte())
            {
                case Null:
                    return null;
                case Scalar:
                    return ScalarFromString(r.ReadString(), target);
                case Sequence:
                {
                    var elementType = ElementType(target);
                    var count = r.ReadInt32();
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                    for (var i = 0; i < count; i++)
                        list.Add(Read(r, elementType));
                    if (target.IsArray)
                    {
                        var array = Array.CreateInstance(elementType, count);
                        list.CopyTo(array, 0);
                        return array;
                    }
                    return target.IsAssignableFrom(list.GetType()) ? list : Activator.CreateInstance(target, list);
                }
                case Map:
                {
                    var (keyType, valueType) = DictionaryTypes(target);
                    var concrete = target.IsInterface ? typeof(Dictionary<,>).MakeGenericType(keyType, valueType) : target;
                    var dictionary = (IDictionary)Activator.CreateInstance(concrete);
                    var count = r.ReadInt32();
                    for (var i = 0; i < count; i++)
                    {
                        var key = Read(r, keyType);
                        dictionary[key] = Read(r, valueType);
                    }
                    return dictionary;
                }
                case Object:
                {
                    var instance = Activator.CreateInstance(target, true);
                    var members = extractor.GetMembers(target).ToDictionary(m => m.Name);
                    var count = r.ReadInt32();
                    for (var i = 0; i < count; i++)
                    {
                        var name = r.ReadString();
                        if (members.TryGetValue(name, out var member))
                            SetValue(member, instance, Read(r, MemberType(member)));
                        else
                            Read(r, typeof(object));
                    }
                    return instance;
                }
                default:
                    throw new InvalidDataException("Unknown GroBuf value tag");
            }
        }

        private static bool IsScalar(Type type) =>
            type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(Guid)
            || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan);

        private static string ScalarToString(object value) => value switch
        {
            DateTime dateTime => dateTime.ToBinary().ToString(),
            DateTimeOffset offset => offset.ToString("O"),
            IFormattable formattable => formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };

        private static object ScalarFromString(string text, Type type)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            if (type == typeof(object) || type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Guid)) return Guid.Parse(text);
            if (type == typeof(DateTime)) return DateTime.FromBinary(long.Parse(text, inv));
            if (type == typeof(DateTimeOffset)) return DateTimeOffset.Parse(text, inv, System.Globalization.DateTimeStyles.RoundtripKind);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, inv);
            return Convert.ChangeType(text, type, inv);
        }

        private static Type ElementType(Type type) =>
            type.IsArray ? type.GetElementType()
            : type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0]
              ?? typeof(object);

        private static (Type, Type) DictionaryTypes(Type type)
        {
            var dictionary = type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            return dictionary == null ? (typeof(object), typeof(object)) : (dictionary.GetGenericArguments()[0], dictionary.GetGenericArguments()[1]);
        }

        private static Type MemberType(MemberInfo member) => member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;

        private static object GetValue(MemberInfo member, object obj) => member is PropertyInfo p ? p.GetValue(obj) : ((FieldInfo)member).GetValue(obj);

        private static void SetValue(MemberInfo member, object obj, object value)
        {
            if (member is PropertyInfo p)
                p.SetValue(obj, value);
            else
                ((FieldInfo)member).SetValue(obj, value);
        }

        private readonly IDataMembersExtractor extractor;
        private readonly GroBufOptions options;
    }
}

namespace GroBuf.DataMembersExtracters
{
    public interface IDataMembersExtractor
    {
        MemberInfo[] GetMembers(Type type);
    }

    /// <summary>Public instance properties that can be both read and written.</summary>
    public class PropertiesExtractor : IDataMembersExtractor
    {
        public MemberInfo[] GetMembers(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .Cast<MemberInfo>()
                .ToArray();
    }
}
