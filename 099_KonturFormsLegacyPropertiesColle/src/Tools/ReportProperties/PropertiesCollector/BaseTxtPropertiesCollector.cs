/*
 * Text counterpart of BasePropertiesCollector. The constructor records TypeInf and FormName, and
 * GetProperties rewinds the stream and decodes it with code page 866. It then hands a
 * TextRequisiteReader to the subclass's Collect, which fills the shared collection through
 * first-write-wins AddProperty.
 */
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    internal abstract class BaseTxtPropertiesCollector : IHlPropertiesCollector
	{
        protected readonly NameValueCollection properties;
        protected readonly Kontur.FormsClassification.Core.IClassificationSnapshot classificationSnapshot;
	    protected readonly int gfv;

        protected BaseTxtPropertiesCollector(int gfv, Kontur.FormsClassification.Core.IClassificationSnapshot classificationSnapshot)
        {
            this.gfv = gfv;
            this.classificationSnapshot = classificationSnapshot;
            properties = new NameValueCollection();
            var trash = classificationSnapshot.ClassificationTrash;
            var classification = classificationSnapshot.Classification;

            AddProperty("TypeInf", trash.GetTypeInf(gfv));
            AddProperty("FormName", classification.GetForm(gfv).Name);
        }

        /// <summary>
        /// Not virtual, unlike the XML base, so every text collector reports Fuf.
        /// </summary>
        public LegacyPresentationType Type
        {
            get { return LegacyPresentationType.Fuf; }
        }

        public virtual NameValueCollection GetProperties(Stream file)
		{
		    file.Seek(0, SeekOrigin.Begin);
            // Disposing the StreamReader also closes the caller's stream, so it cannot be read
            // again after GetProperties returns.
            using (var streamReader = new StreamReader(file, Encoding.GetEncoding(866)))
			{
		        Collect(new TextRequisiteReader(streamReader));
			}
            return properties;
		}

	    protected abstract void Collect(TextRequisiteReader reader);

        protected void AddProperty(string name, string value)
        {
            if (properties[name] != null || value == null)
                return;
            properties.Add(name, value);
        }
    }
}
