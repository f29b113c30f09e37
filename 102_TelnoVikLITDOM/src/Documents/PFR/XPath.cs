using System.Linq;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    /// <summary>
    /// Builds an XPath step by step. Each step matches elements by local name, so a path finds the
    /// nodes whatever namespace the file puts them in. Every call returns a new path.
    /// </summary>
    public class XPath
    {
        private readonly string path;

        public XPath()
            : this("")
        {
        }

        private XPath(string path)
        {
            this.path = path;
        }

        /// <summary>An empty path, relative to the node it is selected from.</summary>
        public XPath New() => new XPath();

        /// <summary>A new path whose first step is the element name; fromRoot starts it at the document root.</summary>
        public XPath Start(string name, bool fromRoot = false) => new XPath(fromRoot ? "/" : "").AppendLocalName(name);

        public XPath A(string name) => AppendLocalName(name);

        public XPath AppendLocalName(string name) => Append("*[local-name()='" + name + "']");

        /// <summary>A step matching an element of any of the names.</summary>
        public XPath Or(params string[] names) => Append("*[" + string.Join(" or ", names.Select(n => "local-name()='" + n + "'")) + "]");

        /// <summary>A step matching any child element, or any child node when elementsOnly is false.</summary>
        public XPath All(bool elementsOnly = false) => Append(elementsOnly ? "*" : "node()");

        public XPath Parent() => Append("..");

        private XPath Append(string step) => new XPath(path == "" || path.EndsWith("/") ? path + step : path + "/" + step);

        public override string ToString() => path;
    }
}
