/*
 * Loads XML documents that are embedded as resources in an assembly and serves them to the
 * properties collector by name. Get turns a slash-separated name into a dotted suffix of a
 * manifest resource name. The helper built in the constructor then finds the matching resource
 * stream. The stream is parsed with XDocument and paired with the original, unnormalized name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector;
using Kontur.Forms.PropertiesCollector.Mechanics.Union;
using Kontur.Forms.PropertiesCollector.Resources.Embedded;

namespace TelnoVik.Formats
{
    internal class AssemblyResourceProvider : IPropertiesCollectorResourceProvider
    {
        public NamedDocument Get(string resourceName)
        {
            return new NamedDocument(XDocument.Load(this.assemblyResourcesHelper.GetResource(NormalizePath(resourceName))), resourceName);
        }

        public AssemblyResourceProvider()
        {
            this.assemblyResourcesHelper = new AssemblyResourcesHelper(new ProperitiesResourcesAssemblyProvider().Get());
        }

        /// <summary>
        /// Empty segments from leading, trailing or doubled slashes are dropped. A segment that has
        /// no dot and starts with a digit gets an underscore prefix. For example,
        /// "/forms/15/main.xml" becomes "forms._15.main.xml".
        /// </summary>
        private static string NormalizePath(string path)
        {
            var parts = new List<string>();
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                if (!part.Contains('.') && char.IsDigit(part.First()))
                    parts.Add('_' + part);
                else
                    parts.Add(part);
            }
            return string.Join(".", parts);
        }

        private readonly AssemblyResourcesHelper assemblyResourcesHelper;
        public event Action OnUpdate;
    }
}
