/*
 * Builds properties of an NDFL-2 file without the XML collector base. The constructor records form
 * type, name and properties version. GetProperties then parses the stream into an Ndfl2Document
 * and adds to the same collection: ID-file parts, payer data, fixed period codes, period bounds
 * and file metadata.
 */
using System.Collections.Specialized;
using System.IO;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class OldNdfl2PropertiesCollector : IHlPropertiesCollector
    {
        /// <summary>
        /// Lives as long as the instance; through AddProperty, the first value written for a key
        /// stays.
        /// </summary>
        protected readonly NameValueCollection properties;
        protected readonly int gfv;
        protected IClassificationSnapshot classificationSnapshot;

        public OldNdfl2PropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
        {
            this.gfv = gfv;
            properties = new NameValueCollection();
            this.classificationSnapshot = classificationSnapshot;
            
            var snapshot = classificationSnapshot.ClassificationTrash;
            var classification = classificationSnapshot.Classification;
            // These keys are added in the constructor, so they exist before any file is read.
            AddProperty("TypeInf", snapshot.GetTypeInf(gfv));
            AddProperty("FormName", classification.GetForm(gfv).Name);
            AddProperty("PropertiesVersion", "2");
        }

        public virtual LegacyPresentationType Type => LegacyPresentationType.InnerFuf;
        public NameValueCollection GetProperties(Stream file)
        {
            var decl = new TelnoVik.LIT.Forms.Ndfl2.Ndfl2Document(file);

            // The document's ID file is split into the same parts the XML collectors store.
            FnsHelper.ParseIdFile(gfv, decl.IdFile, out var idFilePrefix, out var idPol, out var mriCode, out var correctedFileName, out var senderInn, out var senderKpp, out var pOrder);

            AddProperty("IdFilePrefix", idFilePrefix);
            AddProperty("idPolFromIdFile", idPol);
            AddProperty("IDPol", idPol);
            AddProperty("MriCode", mriCode);
            AddProperty("senderInn", senderInn);
            AddProperty("senderKpp", senderKpp);
            // INN prefers the organization and falls back to the individual. KPP exists only for
            // an organization, so for an individual the null value is skipped.
            AddProperty("INN", decl.CorporatePerson?.Inn ?? decl.NaturalPerson?.Inn);
            AddProperty("KPP", decl.CorporatePerson?.Kpp);
            AddProperty("PayerName", decl.CorporatePerson?.FullName ?? decl.NaturalPerson?.FullName);
            AddProperty("fioNP", decl.NaturalPerson?.FullName);

            AddProperty("AccountingYear", decl.ReportingYear.ToString());
            // The period code is fixed to 34 for both keys, whatever the file contains.
            AddProperty("PeriodCode", "34");
            AddProperty("AccountingPeriodCode", "34");
            AddProperty("CorrectFilename", correctedFileName);
            // Period bounds are stored as tick counts written as decimal text.
            AddProperty("AccountingPeriodBegin", decl.Form.ReportingPeriodBegin.Ticks.ToString());
            AddProperty("AccountingPeriodEnd",  decl.Form.ReportingPeriodEnd.Ticks.ToString());
            
            AddProperty("mriCodeProvidedByForm", "true");
            
            AddProperty("КодНО", decl.IdPol);
            AddProperty("docId", decl.DocId);
            AddProperty("ИдФайл", decl.IdFile);
            AddProperty("RecordCount", decl.RecordCount.ToString());
            AddProperty("fileCreationDate", decl.FileCreationDate.ToString("yyyy-MM-dd"));

            AddProperty("CorrectionNumber", "0");

            return properties;
        }
        
        protected void AddProperty(string name, string value)
        {
            // First write wins: an existing key is never replaced and null values are dropped.
            // Calling GetProperties twice on one instance therefore keeps the first file's values.
            if (properties[name] != null || value == null)
                return;
            properties.Add(name, value);
        }
    }
}
