/*
 * Loads props resources as XML files from a base directory and names each document by the resource
 * name that was requested. OnUpdate starts with an empty handler and is not raised anywhere in
 * this class, so this provider never triggers a cache clear in FlashPropertiesCollectorFactory.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Union;

namespace Kontur.Forms.PropertiesCollector
{
    public class SimpleResourceProvider : IPropertiesCollectorResourceProvider
    {
        /// <summary>
        /// The empty delegate lets the event be invoked without a null check.
        /// </summary>
        public event Action OnUpdate = delegate { };

        private readonly string basePath;

        public SimpleResourceProvider(string basePath)
        {
            this.basePath = basePath;
        }

        public void Dispose()
        {
        }

        public NamedDocument Get(string resourceName)
        {
            // resourceName is combined with basePath as given, so a rooted name replaces basePath
            // entirely. A missing or malformed file makes XDocument.Load throw.
            return new NamedDocument(XDocument.Load(Path.Combine(basePath, resourceName)), resourceName);
        }
    }

    
}
