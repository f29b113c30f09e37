/*
 * Declares the delegates and small interfaces the serializer plugs into. A contract resolver maps
 * a Type to its JsonContract, and a binder maps between types and assembly/type name pairs. A
 * value provider reads and writes a member on a target object, and callbacks receive the object
 * together with a StreamingContext.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Newtonsoft.Json.Serialization
{
    internal delegate IEnumerable<KeyValuePair<object, object>> ExtensionDataGetter(object o);

    internal delegate void ExtensionDataSetter(object o, string key, object value);

    internal interface IContractResolver
    {
        JsonContract ResolveContract(Type type);
    }

    internal interface ISerializationBinder
    {
        Type BindToType(string assemblyName, string typeName);
        /// <summary>
        /// BindToName is the reverse of BindToType: for a given type it returns the assembly and
        /// type names through out parameters.
        /// </summary>
        void BindToName(Type serializedType, out string assemblyName, out string typeName);
    }

    internal interface IValueProvider
    {
        void SetValue(object target, object value);
        object GetValue(object target);
    }

    internal delegate object ObjectConstructor<T>(params object[] args);

    internal delegate void SerializationCallback(object o, StreamingContext context);

    internal delegate void SerializationErrorCallback(object o, StreamingContext context, ErrorContext errorContext);
}
