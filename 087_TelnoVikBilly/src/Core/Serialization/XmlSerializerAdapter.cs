/*
 * Converts objects to and from XML with XmlSerializer instances cached per type. All writes share
 * one set of writer settings and an empty namespace list. Reads go through an XmlTextReader with
 * external resolution turned off. Only deserialization wraps errors in SerializationException.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using log4net;

namespace TelnoVik.Billy.Core.Serialization
{
    internal class XmlSerializerAdapter : ITypedSerializer
    {
        public XmlSerializerAdapter()
        {
            xmlWriterSettings = new XmlWriterSettings
                {
                    Indent = true,
                    Encoding = new UTF8Encoding(),
                    OmitXmlDeclaration = true
                };

            ns = new XmlSerializerNamespaces();
            // The empty prefix and namespace pair stops XmlSerializer from adding xsi and xsd
            // namespace declarations to the root element.
            ns.Add("", "");
        }

        public SerializationType SupportedType { get { return SerializationType.Xml; } }

        public void Serialize(Stream stream, object obj, Type objType)
        {
            XmlSerializer serializer = serializers.GetOrAdd(objType, createSerializerFunc);
            // XmlWriter.Create leaves the stream open by default, so disposing the writer flushes
            // the XML but keeps the caller's stream usable.
            using(var writer = XmlWriter.Create(stream, xmlWriterSettings))
            {
                serializer.Serialize(writer, obj, ns);
            }
        }

        public byte[] Serialize(object obj, Type objType)
        {
            XmlSerializer serializer = serializers.GetOrAdd(objType, createSerializerFunc);
            using(var stream = new MemoryStream())
            {
                using(var writer = XmlWriter.Create(stream, xmlWriterSettings))
                {
                    serializer.Serialize(writer, obj, ns);
                }
                // ToArray is read after the writer is disposed, which is when the buffered XML has
                // reached the MemoryStream.
                return stream.ToArray();
            }
        }

        public string Stringify(object obj, Type objType)
        {
            return Encoding.UTF8.GetString(Serialize(obj, objType));
        }

        public T Deserialize<T>(Stream stream)
        {
            return (T)Deserialize(stream, typeof(T));
        }

        public T Deserialize<T>(byte[] bytes)
        {
            return (T)Deserialize(bytes, typeof(T));
        }

        public object Deserialize(byte[] bytes, Type objType)
        {
            using(var stream = new MemoryStream(bytes))
            {
                return Deserialize(stream, objType);
            }
        }

        public object Deserialize(Stream stream, Type objType)
        {
            // The lookup sits outside the try, so an error building the serializer for objType is
            // not wrapped.
            var serializer = serializers.GetOrAdd(objType, createSerializerFunc);
            try
            {
                // A null XmlResolver means DTDs and external entities are not fetched.
                using(var reader = new XmlTextReader(stream) {XmlResolver = null})
                {
                    return serializer.Deserialize(reader);
                }
            }
            catch(Exception ex)
            {
                log.Error("Fail to deserialize type " + objType.Name + ".", ex);
                throw new SerializationException("Fail to deserialize type " + objType.Name, ex);
            }
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(XmlSerializerAdapter));
        /// <summary>
        /// Building an XmlSerializer generates serialization code for a type, so instances are
        /// cached; under contention GetOrAdd may run the factory twice but keeps only one result.
        /// </summary>
        private readonly System.Func<Type, XmlSerializer> createSerializerFunc = type => new XmlSerializer(type);
        private readonly ConcurrentDictionary<Type, XmlSerializer> serializers = new ConcurrentDictionary<Type, XmlSerializer>();
        private readonly XmlSerializerNamespaces ns;
        private readonly XmlWriterSettings xmlWriterSettings;
    }
}
