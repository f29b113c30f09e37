/*
 * Extracts known classification properties from the start of an XML file. ReadAllProperties first
 * parses with XmlTextReader and, only if that throws XmlException, parses again with
 * XmlReader.Create over the StreamReader; a second failure is swallowed. Both passes rewind the
 * stream and feed the same fileProperties dictionary, where the first value stored for a name
 * wins, so values found before a failure are kept. Only names present in the classification's
 * format properties are stored, and each pass handles at most ReadInstanceCount nodes.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Kontur.FormsClassification.Resolver.FileReaders
{
    internal class XmlFileReader : BaseFileReader<Dictionary<string, string>>
    {
        private readonly Dictionary<string, string> fileProperties = new Dictionary<string, string>();
        /// <summary>
        /// Encoding recorded by the latest pass: from the reader in the XmlTextReader pass, from
        /// the base class estimate in the fallback pass.
        /// </summary>
        private Encoding estimatedEncoding;
        /// <summary>
        /// Set only by the XmlTextReader pass, from the encoding the reader reports at its first
        /// node.
        /// </summary>
        private Encoding xmlDeclarationEncoding;

        public XmlFileReader(Stream stream, Encoding encoding, IClassification classification)
            : base(stream, encoding, classification)
        {
        }

        public override ReaderType ReaderType { get; }

        public override Encoding EstimatedEncoding
        {
            get => estimatedEncoding;
        }

        public override Encoding XmlDeclarationEncoding
        {
            get => xmlDeclarationEncoding;
        }

        public override Dictionary<string, string> ReadAllProperties()
        {
            try
            {
                TryReadWithXmlTextReader();
            }
            catch (XmlException)
            {
                try
                {
                    TryReadWithXmlReader();
                }
                catch (XmlException)
                {
                    // ignored
                }
            }

            return fileProperties;
        }

        /// <summary>
        /// Fallback pass; it leaves xmlDeclarationEncoding as the first pass left it and records
        /// only the base class's encoding estimate.
        /// </summary>
        private void TryReadWithXmlReader()
        {
            // Rewinding lets this pass start over after the first pass stopped partway through.
            StreamReader.BaseStream.Seek(0, SeekOrigin.Begin);
            var xmlReader = XmlReader.Create(StreamReader);
            // The counter is checked only after Read succeeds, so at most ReadInstanceCount nodes
            // are handled.
            var nodesCount = 0;
            string localName = null;
            var isFirstNode = false;

            // ReSharper disable once LoopCanBeConvertedToQuery
            while (xmlReader.Read() && nodesCount++ < ReadInstanceCount)
            {
                if (!isFirstNode)
                {
                    estimatedEncoding = base.EstimatedEncoding;
                    isFirstNode = true;
                }

                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // An element is stored as "element.<name>" with the value "#element", and each
                    // of its attributes under its local name; localName is kept for the text that
                    // follows.
                    localName = xmlReader.LocalName;
                    AddProperty("element." + localName, "#element");
                    while (xmlReader.MoveToNextAttribute())
                    {
                        AddProperty(xmlReader.LocalName, xmlReader.Value);
                    }
                }

                if (xmlReader.NodeType == XmlNodeType.ProcessingInstruction)
                {
                    // Instruction data is split into name="value" pairs stored as
                    // "<target>_<name>", e.g. <?foo a="b"?> gives foo_a = "b".
                    localName = xmlReader.LocalName;
                    foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions
                        .Regex.Matches(xmlReader.Value, "(.*?)\\s*?=\\s*?\"(.*?)\""))
                    {
                        AddProperty(localName + "_" + m.Groups[1].Value, m.Groups[2].Value);
                    }
                }

                if (xmlReader.NodeType == XmlNodeType.Text)
                {
                    // Text is stored under the most recently seen element or instruction name.
                    AddProperty(localName, xmlReader.Value);
                }
            }
        }

        private void TryReadWithXmlTextReader()
        {
            // Reads from the base stream, so the XmlTextReader detects the encoding itself instead
            // of using the StreamReader's.
            StreamReader.BaseStream.Seek(0, SeekOrigin.Begin);

            var xmlReader = new XmlTextReader(StreamReader.BaseStream)
            {
                // эмулирует поведение XmlReader.Create т. е. не дает доступиться внешним ресурсам
                XmlResolver = null
            };
            var nodesCount = 0;
            string localName = null;
            var isFirstNode = false;

            // ReSharper disable once LoopCanBeConvertedToQuery
            while (xmlReader.Read() && nodesCount++ < ReadInstanceCount)
            {
                if (!isFirstNode)
                {
                    // The reader's encoding at the first node serves as both the declared and the
                    // estimated encoding.
                    xmlDeclarationEncoding = xmlReader.Encoding;
                    estimatedEncoding = xmlDeclarationEncoding;
                    isFirstNode = true;
                }

                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    localName = xmlReader.LocalName;
                    AddProperty("element." + localName, "#element");
                    while (xmlReader.MoveToNextAttribute())
                    {
                        AddProperty(xmlReader.LocalName, xmlReader.Value);
                    }
                }

                if (xmlReader.NodeType == XmlNodeType.ProcessingInstruction)
                {
                    localName = xmlReader.LocalName;
                    foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions
                        .Regex.Matches(xmlReader.Value, "(.*?)\\s*?=\\s*?\"(.*?)\""))
                    {
                        AddProperty(localName + "_" + m.Groups[1].Value, m.Groups[2].Value);
                    }
                }

                if (xmlReader.NodeType == XmlNodeType.Text)
                {
                    AddProperty(localName, xmlReader.Value);
                }
            }
        }

        /// <summary>
        /// Skips names the classification does not define and keeps the first value of a repeated
        /// name, across both passes.
        /// </summary>
        private void AddProperty(string name, string value)
        {
            if (classification.AllClassificationFormatProperties.ContainsKey(name) &&
                !fileProperties.ContainsKey(name))
            {
                fileProperties[name] = value;
            }
        }
    }
}
