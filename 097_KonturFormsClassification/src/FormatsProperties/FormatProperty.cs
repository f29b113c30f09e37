/*
 * Describes one property as an XPath location in an XML document and reads or writes its text
 * there. Read returns the first text child of the node selected by Path. Write goes through
 * PrepareNode, which creates any missing part of the path: GetParentNode walks up until an
 * existing node is found and collects the missing tail, then BuildChildNode creates each segment
 * as an element or, for an @ segment, an attribute. All four values are assigned only through
 * Init, whether from XML attributes, another instance or explicit arguments.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class FormatProperty : IEquatable<FormatProperty>, ICloneable, IInitableFromXml,
        IEqualizeable<FormatProperty>
    {
        private static readonly Regex pathRegex =
            new Regex("^(?<prefix>@)?(?<name>.+?)(\\[(?<index>\\d+?)\\])?$", RegexOptions.Compiled);

        public FormatProperty()
        {
        }

        public FormatProperty(XmlElement element)
        {
            Init(element);
        }

        public FormatProperty(FormatProperty otherProperty)
        {
            Init(otherProperty);
        }

        public FormatProperty(string name, string path, string innerPath, string formatName)
        {
            Init(name, path, innerPath, formatName);
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public string InnerPath { get; private set; }

        public string FormatName { get; private set; }

        public object Clone()
        {
            return new FormatProperty(this);
        }

        public void Equalize(FormatProperty otherProperty)
        {
            Init(otherProperty);
        }

        /// <summary>
        /// Equality compares Name only, so two properties with different paths but the same name
        /// are equal.
        /// </summary>
        public bool Equals(FormatProperty otherProperty)
        {
            return Name == otherProperty?.Name;
        }

        public void Init(XmlElement element)
        {
            Init(element.GetAttribute("name"), element.GetAttribute("path"), element.GetAttribute("inner-path"),
                element.GetAttribute("format-name"));
        }

        private void Init(FormatProperty otherProperty)
        {
            Init(otherProperty.Name, otherProperty.Path, otherProperty.InnerPath, otherProperty.FormatName);
        }

        private void Init(string name, string path, string innerPath, string formatName)
        {
            Name = name;
            Path = path;
            // Empty or missing inner-path falls back to Path, so InnerPath is never empty unless
            // Path is.
            InnerPath = string.IsNullOrEmpty(innerPath) ? Path : innerPath;
            FormatName = formatName;
        }

        /// <summary>
        /// Returns null both when Path selects no node and when the node has no text child, so the
        /// two cases cannot be told apart by the caller.
        /// </summary>
        public string Read(XmlDocument document)
        {
            var node = document.SelectSingleNode(Path);
            if (node == null)
                return null;

            foreach (var childNode in node.ChildNodes)
                if (childNode is XmlText xmlText)
                    return xmlText.Value;
            return null;
        }

        public void Write(XmlDocument document, string value)
        {
            try
            {
                var node = PrepareNode(document);
                // The first text node is replaced, so Read returns the written value; a node
                // without text gets a new text node.
                foreach (var childNode in node.ChildNodes)
                    if (childNode is XmlText xmlText)
                    {
                        xmlText.Value = value;
                        return;
                    }
                node.AppendChild(document.CreateTextNode(value));
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    $"Not able to write property '{Name}' by path '{Path}' with value '{value}' to file",
                    e);
            }
        }

        /// <summary>
        /// Returns the existing node when Path already selects one. Otherwise it builds the missing
        /// segments and selects Path again, throwing if the result still does not match; Write
        /// wraps that in an InvalidOperationException naming the property.
        /// </summary>
        private XmlNode PrepareNode(XmlDocument document)
        {
            var node = document.SelectSingleNode(Path);
            if (node != null)
                return node;
            var parentNode = GetParentNode(document, Path, null, out var childPath);

            foreach (var childNode in childPath.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries))
                parentNode = BuildChildNode(parentNode, childNode);

            // ReSharper disable once AssignNullToNotNullAttribute
            node = document.SelectSingleNode(Path);
            if (node == null)
                throw new Exception();
            return node;
        }

        /// <summary>
        /// Recurses upward and prepends each missing segment. For "/a/b/c" where only "/a" exists,
        /// the first call finds no "/a/b" and recurses with "/a/b" and suffix "c"; that call
        /// returns node a with childPath "b/c".
        /// </summary>
        private static XmlNode GetParentNode(XmlDocument document, string path, string suffixPath, out string childPath)
        {
            GetParentPath(path, out var parentPath, out childPath);
            if (!string.IsNullOrEmpty(suffixPath))
                childPath += "/" + suffixPath;
            return document.SelectSingleNode(parentPath) ?? GetParentNode(document, parentPath, childPath, out childPath);
        }

        private static XmlNode BuildChildNode(XmlNode node, string path)
        {
            var match = pathRegex.Match(path);
            if (!match.Success)
                throw new Exception();

            var isAttribute = match.Groups["prefix"].Success;
            var childName = match.Groups["name"].Value;
            // A segment without [n] is treated as index 1.
            var childIndex = match.Groups["index"].Success ? int.Parse(match.Groups["index"].Value) : 1;
            var document = node as XmlDocument ?? node.OwnerDocument ?? throw new Exception("InvalidState");
            if (isAttribute)
            {
                return (node as XmlElement ?? throw new Exception("InvalidState")).SetAttributeNode(
                    document.CreateAttribute(childName));
            }

            // Appends childIndex new elements named childName under node and returns the last one.
            // For "row[3]", three rows are appended and the third is returned, so a positional
            // XPath such as row[3] can select it when node had no rows before.
            var childNode = node;
            for (var i = 1; i <= childIndex; i++)
                childNode = node.AppendChild(document.CreateElement(childName));
            return childNode;
        }

        /// <summary>
        /// "/a/b" gives parent "/a" and child "b". "/a" (slash at position 0) gives parent "/" and
        /// child "a". "a" (no slash) also gives parent "/" and child "a".
        /// </summary>
        private static void GetParentPath(string path, out string parentPath, out string childPath)
        {
            var pathDelimiterPosition = path.LastIndexOf('/');
            parentPath = pathDelimiterPosition <= 0 ? "/" : path.Substring(0, pathDelimiterPosition);
            childPath = pathDelimiterPosition < 0 ? path : path.Substring(pathDelimiterPosition + 1);
        }
    }
}
