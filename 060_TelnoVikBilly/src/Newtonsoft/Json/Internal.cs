using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Utilities;
#if NETSTANDARD2_0 || NET6_0_OR_GREATER
using System.Collections.Concurrent;
#endif
#if HAVE_ASYNC_TASKS
#endif

namespace Newtonsoft.Json
{
    public enum ConstructorHandling
    {
        Default = 0,
        AllowNonPublicDefaultConstructor = 1
    }

    public enum DateFormatHandling
    {
        IsoDateFormat,
        MicrosoftDateFormat
    }

    public enum DateParseHandling
    {
        None,
        DateTime,
        DateTimeOffset
    }

    public enum DateTimeZoneHandling
    {
        Local,
        Utc,
        Unspecified,
        RoundtripKind
    }

    [Flags]
    public enum MemberPopulationMode
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        IgnoreAndPopulate = 3
    }

    public enum StringEscapeHandling
    {
        Default = 0,
        EscapeNonAscii = 1,
        EscapeHtml = 2
    }

    public enum NameStyle
    {
        String = 0,
        Symbol = 1,
        DefaultValue = 2
    }

    public enum FloatParseHandling
    {
        Double = 0,
        Decimal = 1
    }

    public enum Formatting
    {
        None = 0,
        Indented = 1
    }

    internal interface IArrayPool<T>
    {
        T[] Rent(int minimumLength);

        void Return(T[] array);
    }

    internal interface ILineInfo
    {
        bool HasLineInfo();

        int LineNumber { get; }

        int LinePosition { get; }
    }

    internal enum ContainerType
    {
        None,
        Object,
        Array,
        Constructor,
    }

    internal enum MemberSerialization
    {
        OptOut = 0,
        OptIn = 1,
        Fields = 2
    }

    public enum MetadataPropertyHandling
    {
        Default = 0,
        ReadAhead = 1,
        Ignore = 2
    }

    public enum MissingMemberHandling
    {
        Ignore = 0,
        Error = 1
    }

    public enum NullValueHandling
    {
        Include = 0,
        Ignore = 1
    }

    public enum ObjectCreationHandling
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2
    }

    [Flags]
    public enum ContainerScope
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        All = 3
    }

    public enum ReferenceLoopHandling
    {
        Error = 0,
        Ignore = 1,
        Serialize = 2
    }

    internal enum NullInclusion
    {
        Default = 0,
        AllowNull = 1,
        Always = 2,
        DisallowNull = 3
    }

    public enum DetailLevel
    {
        Simple = 0,
        Full = 1
    }

    [Flags]
    public enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        All = 3,
        Auto = 4
    }
}

namespace Newtonsoft.Json.Converters
{
    internal interface IXmlDeclaration : IXmlNode
    {
        string Version { get; }

        string Encoding { get; set; }

        string Standalone { get; set; }
    }

    internal interface IXmlDocumentType : IXmlNode
    {
        string Name { get; }

        string System { get; }

        string Public { get; }

        string InternalSubset { get; }
    }

    internal interface IXmlElement : IXmlNode
    {
        void SetAttributeNode(IXmlNode attribute);

        string GetPrefixOfNamespace(string namespaceUri);

        bool IsEmpty { get; }
    }

    internal interface IXmlNode
    {
        XmlNodeType NodeType { get; }

        string LocalName { get; }

        List<IXmlNode> ChildNodes { get; }

        List<IXmlNode> Attributes { get; }

        IXmlNode ParentNode { get; }

        string Value { get; set; }

        IXmlNode AppendChild(IXmlNode newChild);

        string NamespaceUri { get; }

        object WrappedNode { get; }
    }
}

namespace Newtonsoft.Json.Linq
{
    internal enum ParseMode
    {
        Ignore = 0,
        Load = 1
    }

    internal enum ConflictHandling
    {
        Replace = 0,
        Ignore = 1,
        Error = 2
    }

    internal interface IJsonEnumerable<out T> : IEnumerable<T>, IEnumerable where T : JsonNode
    {
        IJsonEnumerable<JsonNode> this[object key] { get; }
    }

    internal enum LoadMode
    {
        Ignore = 0,
        Load = 1
    }

    internal enum MergeArrayHandling
    {
        Concat = 0,
        Union = 1,
        Replace = 2,
        Merge = 3
    }

    [Flags]
    internal enum MergeBehavior
    {
        Ignore = 0,
        Merge = 1
    }
}

namespace Newtonsoft.Json.Serialization
{
    internal delegate IEnumerable<KeyValuePair<object, object>> ExtensionDataGetter(object o);

    internal delegate void ExtensionDataSetter(object o, string key, object value);

    public interface IContractResolver
    {
        JsonContract ResolveContract(Type type);
    }

    public interface ISerializationBinder
    {
        Type BindToType(string assemblyName, string typeName);

        void BindToName(Type serializedType, out string assemblyName, out string typeName);
    }

    internal interface IValueProvider
    {
        void SetValue(object target, object value);

        object GetValue(object target);
    }

    internal delegate object ObjectFactory<T>(params object[] args);

    public delegate void SerializationCallback(object o, StreamingContext context);

    public delegate void SerializationErrorCallback(object o, StreamingContext context, ErrorContext errorContext);
}

namespace Newtonsoft.Json.Utilities
{
    internal delegate T ValueFactory<T>();

    internal interface IWrappedCollection : IList, ICollection, IEnumerable
    {
        object UnderlyingCollection { get; }
    }

    internal interface IWrappedDictionary : IDictionary, ICollection, IEnumerable
    {
        object UnderlyingDictionary { get; }
    }

    internal delegate TResult MethodCaller<T, TResult>(T target, params object[] args);

    internal enum ConvertResult
    {
        None = 0,
        Success = 1,
        Overflow = 2,
        Invalid = 3
    }

    internal enum ZoneKind
    {
        Unspecified = 0,
        Utc = 1,
        LocalWestOfUtc = 2,
        LocalEastOfUtc = 3
    }
}
