/*
 * Adapts a stream to what a wrapped collector expects. When this wrapper's presentation type
 * equals the wrapped collector's, the file passes through unchanged. Otherwise ConvertToInnerFuf
 * runs: format-3 text is first turned into linear XML by TransformTxtToXml. Then an embedded
 * BeforePreload stylesheet chosen by gfv is applied in that form's output encoding. Without a
 * matching stylesheet resource, the possibly text-converted stream is passed on as is.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector;
using Kontur.FormsClassification.Trash;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties
{
    public class PropertiesCollectorWithBeforePreload : IHlPropertiesCollector
    {
        public PropertiesCollectorWithBeforePreload(IHlPropertiesCollector legacyPropertiesCollector, LegacyPresentationType fufPresentationType, IClassificationTrash classificationTrash, int gfv)
        {
            this.legacyPropertiesCollector = legacyPropertiesCollector;
            this.classificationTrash = classificationTrash;
            this.gfv = gfv;
            Type = fufPresentationType;
        }

        public LegacyPresentationType Type { get; }

        public NameValueCollection GetProperties(Stream file)
        {
            // A wrapped collector that reads Fuf cannot be served when this wrapper is declared as
            // InnerFuf, so that pairing is rejected.
            if (legacyPropertiesCollector.Type == LegacyPresentationType.Fuf &&
                Type == LegacyPresentationType.InnerFuf)
            {
                throw new XmlException("Can't collect properties from InnerFuf");
            }
            var stream = Type == legacyPropertiesCollector.Type ? file : ConvertToInnerFuf(file);
            return legacyPropertiesCollector.GetProperties(stream);
        }

        private Stream ConvertToInnerFuf(Stream fufStream)
        {
            if (classificationTrash.IsFormat3InFS(gfv))
                fufStream = TransformTxtToXml.GetStream(fufStream);

            // Stat forms that are not actual accounting stat forms share the fixed prefix; every
            // other form uses its own gfv number as the prefix.
            string xsltPrefix = classificationTrash.IsStatForm(gfv) && !classificationTrash.IsBuhStatActualForm(gfv) ? "401605" : gfv.ToString();
            var podpCollectorAssembly = GetType().Assembly;
            // SingleOrDefault throws if more than one resource ends with this name; when none
            // does, the input is returned untransformed.
            var beforePreloadXsltName = podpCollectorAssembly.GetManifestResourceNames().SingleOrDefault(r => r.EndsWith("BeforePreload." + xsltPrefix + ".BeforePreload.xslt"));
            if (beforePreloadXsltName == null)
                return fufStream;
            Stream stylesheet = podpCollectorAssembly.GetManifestResourceStream(beforePreloadXsltName);
            if (stylesheet == null)
                throw new InvalidOperationException($"Not found xslt for {gfv}"); 
            var transform = new XslCompiledTransform();
            var reader = XmlReader.Create(stylesheet);
            transform.Load(reader);
            var encodingForXmlPresentment = classificationTrash.GetEncodingForXmlPresentment(gfv);
            return DoTransformToXml(transform, fufStream, encodingForXmlPresentment);
        }

        private static Stream DoTransformToXml(XslCompiledTransform transform, Stream input, Encoding encodingForTransform)
        {
            // Rewinds because the input may already have been read before the transform.
            input.Seek(0, SeekOrigin.Begin);
            var reader = XmlReader.Create(input);
            // XmlWriterSettings leaves CloseOutput false by default, so disposing the writer keeps
            // the memory stream open. It is rewound so the collector reads from the start.
            var innerFufStream = new MemoryStream();
            var settings = new XmlWriterSettings { Encoding = encodingForTransform };
            using (var writer = XmlWriter.Create(innerFufStream, settings))
            {
                var arg = new XsltArgumentList();
                // Registers the Extensions object under the "kontur:forms" namespace URI, so the
                // stylesheet can call its methods.
                arg.AddExtensionObject("kontur:forms", new Extensions());
                transform.Transform(reader, arg, writer);
                writer.Flush();
                innerFufStream.Seek(0, SeekOrigin.Begin);
                return innerFufStream;
            }
        }

        private readonly IHlPropertiesCollector legacyPropertiesCollector;
        private readonly IClassificationTrash classificationTrash;
        private readonly int gfv;
    }
}
