/*
 * Base class for XML report collectors. The constructor fills form-level properties from the
 * classification snapshot. GetProperties rewinds the stream and reads it with
 * XmlRequisiteReaderLegacy, which is configured by an embedded per-form JSON map. It copies the
 * reader's absolute requisites, then passes the same reader to the subclass's Collect. Every value
 * goes through AddProperty, which keeps the first non-null value per key, so constructor and
 * absolute-requisite values win over anything Collect later writes under the same name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Xml;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Trash;
using Newtonsoft.Json;
using TelnoVik.LIT.DOM;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public abstract class BasePropertiesCollector : IHlPropertiesCollector
    {
        protected readonly int gfv;
        protected readonly NameValueCollection properties;
        protected readonly IClassificationSnapshot classificationSnapshot;

        protected abstract void Collect(XmlRequisiteReaderLegacy reader);

        protected BasePropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
        {
            this.gfv = gfv;
            properties = new NameValueCollection();
            this.classificationSnapshot = classificationSnapshot;

            IClassificationTrash trash = classificationSnapshot.ClassificationTrash;
            IClassification classification = classificationSnapshot.Classification;

            AddProperty("TypeInf", trash.GetTypeInf(gfv));
            AddProperty("FormName", classification.GetForm(gfv).Name);
            // Written as the fixed string "2"; BaseTxtPropertiesCollector does not add this key.
            AddProperty("PropertiesVersion", 2.ToString());
        }

        public virtual LegacyPresentationType Type
        {
            get { return LegacyPresentationType.InnerFuf; }
        }

        public virtual NameValueCollection GetProperties(Stream file)
        {
            // The stream must be seekable. XmlReader.Create leaves a stream open by default, so
            // callers can rewind and read it again after this returns.
            file.Seek(0, SeekOrigin.Begin);
            var settings = new XmlReaderSettings { IgnoreWhitespace = true };

            using (var xmlStreamReader = XmlReader.Create(file, settings))
            {
                var reader = new XmlRequisiteReaderLegacy(xmlStreamReader, classificationSnapshot.ClassificationTrash, gfv, GetAbsoluteRequisites(gfv));

                NameValueCollection absoluteRequisites = reader.ReadAbsoluteRequisites();
                foreach (string key in absoluteRequisites)
                {
                    AddProperty(key, absoluteRequisites[key]);
                }
                Collect(reader);
            }
            return properties;
        }

        protected void AddProperty(string name, string value)
        {
            // First write wins and nulls are dropped: AddProperty("X","a") then
            // AddProperty("X","b") leaves X = "a", and AddProperty("Y", null) adds nothing.
            if (properties[name] != null || value == null)
                return;
            properties.Add(name, value);
        }

        private static Dictionary<string, string> GetAbsoluteRequisites(int gfv)
        {
            // For gfv 1234 the name is "AbsolutePathProperties.1234.json", resolved relative to
            // this class's namespace; a missing resource returns null, which is handed to the
            // reader unchanged.
            var filename = "AbsolutePathProperties." + gfv + ".json";
            Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(BasePropertiesCollector), filename);
            if (resourceStream == null)
                return null;
            try
            {
                using (var streamReader = new StreamReader(resourceStream))
                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(streamReader.ReadToEnd());
            }
            catch (Exception error)
            {
                // Parse errors are rethrown with the resource name attached.
                throw new InvalidOperationException($"Failed to parse {filename}", error);
            }
        }
    }
}
