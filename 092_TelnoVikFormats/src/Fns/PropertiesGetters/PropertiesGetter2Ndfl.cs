/*
 * Extends the F4 getter with data read from the report's XML content. It derives a document kind
 * from the correction number, a tax payer from the agent or person sections, and extras such as a
 * count of Документ elements and a reformatted document date. The stream constructor keeps the
 * stream so GetDocCount can rewind and scan it, and the scan restores the position afterwards. The
 * reader-based constructor always throws, because counting needs the raw content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;


using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;

using TelnoVik.Formats.Fns.ReportingPeriodReaders;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class PropertiesGetter2Ndfl : PropertiesGetterF4
    {
        /// <summary>
        /// Throws ArgumentException for a non-seekable stream; the check runs only after the base
        /// constructor has already received the stream.
        /// </summary>
        public PropertiesGetter2Ndfl(
                IClassificationProvider classificationProvider, Stream content,
                int gfv, AbstractReportingPeriodReader pr) : base(classificationProvider, content, gfv, pr)
        {
            if (!content.CanSeek)
            {
                throw new ArgumentException("Для подсчёта справок необходима возможность произвольного чтения потока.", "content");
            }
            reportContent = content;
        }

        public PropertiesGetter2Ndfl(IClassificationProvider classificationProvider, IRequisitesReader reader, int gfv, AbstractReportingPeriodReader pr)
            : base(classificationProvider, reader, gfv, pr)
        {
            // Always throws, after the base constructor has run.
            throw new NotSupportedException("Для подсчёта справок нужен непосредственный доступ к содержимому отчёта.");
        }

        public override string PrizVidDoc
        {
            get
            {
                // With no field name, as for variants below 6, the document kind is an empty
                // string.
                if (PrizVidDocName == null)
                {
                    return "";
                }

                var s = reader.Read(PrizVidDocName);
                // A missing value or "00" gives первичный, "99" gives аннулирующий, and any other
                // value, such as "01", gives корректирующий.
                switch (s)
                {
                case null:
                case "00": return "первичный";
                case "99": return "аннулирующий"; 
                default: return "корректирующий";
                }
            }
        }

        public override TaxPayer TaxPayer
        {
            get
            {
                string inn;
                // For gfv 105708 the payer comes from the СвНАЮЛ or СвНАФЛ sections, otherwise
                // from СвЮЛ or СвФЛ. An organisation INN is checked before a person's INN, and
                // with neither an all-null TaxPayer is returned.
                if (gfv == 105708)
                {
                    if ((inn = reader.Read("СвНАЮЛ@ИННЮЛ")) != null)
                    {
                        return new TaxPayer(reader.Read("СвНАЮЛ@НаимОрг"), inn, reader.Read("СвНАЮЛ@КПП"));
                    }
                    if ((inn = reader.Read("СвНАФЛ@ИННФЛ")) != null)
                    {
                        // A person gets the FIO as both the name and the full-name argument, with
                        // no KPP.
                        return new TaxPayer(GetFio("СвНАФЛ/ФИО"), inn, null, GetFio("СвНАФЛ/ФИО"));
                    }
                    return new TaxPayer(null, null, null);
                }

                if ((inn = reader.Read("СвЮЛ@ИННЮЛ")) != null)
                {
                    return new TaxPayer(reader.Read("СвНАЮЛ@НаимОрг"), inn, reader.Read("СвЮЛ@КПП"));
                }
                if ((inn = reader.Read("СвФЛ@ИННФЛ")) != null)
                {
                    return new TaxPayer(GetFio("СвНАФЛ/ФИО"), inn, null, GetFio("СвНАФЛ/ФИО"));
                }
                return new TaxPayer(null, null, null);
            }
        }

        protected override string PrizVidDocName
        {
            get
            {

                // Variant ids below 6 have no correction-number field.
                if (IdHelperCore.GetVariantId(gfv) < 6)
                {
                    return null;
                }

                return "НомКорр";
            }
        }

        /// <summary>
        /// Adds to the base set: DocId only when an id file was parsed, and FioPodp and
        /// NaimOrgUpPred only when found.
        /// </summary>
        protected override HashSet<PropEntry> GetAdditionalProperties()
        {
            var entries = base.GetAdditionalProperties();
			if(ParsedIdFile != null)
                entries.Add(new PropEntry("DocId", ParsedIdFile.Guid));
            // RecordCount rescans the whole stream on each call.
            entries.Add(new PropEntry("RecordCount", GetDocCount().ToString()));
            entries.Add(new PropEntry("ReportingYear", reader.Read("СвРекв@ОтчетГод")));
            // The date is normalised to yyyy-MM-dd when it parses; otherwise the raw text is
            // stored.
            entries.Add(new PropEntry("FileCreationDate", FormatDate(reader.Read("Документ@ДатаДок"))));
            entries.Add(new PropEntry("Is2ndfl", "true"));

            var podp = GetFio("Подписант/ФИО");
            if (podp != null)
            {
                entries.Add(new PropEntry("FioPodp", podp));
            }
            var upPred = reader.Read("СвПред@НаимОрг");
            if (!string.IsNullOrEmpty(upPred))
            {
                entries.Add(new PropEntry("NaimOrgUpPred", upPred));
            }
            return entries;
        }

        /// <summary>
        /// prPodp "2" marks a representative form. "1" adds BossName from the signer's FIO, falling
        /// back to the person section's FIO. Any non-empty value is also stored as ПрПодп.
        /// </summary>
        protected override void GetPropertiesForWarrant(HashSet<PropEntry> entries)
        {
            var prPodp = reader.Read("ПрПодп");
            if (prPodp == "2")
            {
                entries.Add(new PropEntry("FormWithRepresentative", "true"));
            }
            if (prPodp == "1")
            {
                entries.Add(new PropEntry("BossName", GetFio("Подписант/ФИО") ?? GetFio("СвНАФЛ/ФИО")));
            }
            if (!string.IsNullOrEmpty(prPodp))
            {
                entries.Add(new PropEntry("ПрПодп", prPodp));
            }
        }

        static string FormatDate(string date)
        {
            if (string.IsNullOrEmpty(date))
            {
                return date;
            }
            DateTime dt;
            // Parsing uses ru-RU rules, so a day.month.year string is read day first before being
            // written as yyyy-MM-dd.
            if (!DateTime.TryParse(date, russianCulture, DateTimeStyles.None, out dt))
            {
                return date;
            }
            return dt.ToString("yyyy-MM-dd");
        }

        private int GetDocCount()
        {
            // Malformed XML makes the count 0 instead of failing; other exceptions propagate.
            try
            {
                // The caller's position is saved and restored in finally, so the scan leaves the
                // stream where it was, even on an early return or an exception.
                var position = reportContent.Position;
                try
                {
                    reportContent.Seek(0, SeekOrigin.Begin);
                    // Counting starts at 1 for the first Документ found. Only later siblings at
                    // the same depth are added, so nested Документ elements are not counted.
                    int count = 1;
                    // XmlReader.Create with default settings does not close the underlying stream
                    // on dispose, so reportContent stays usable afterwards.
                    using (var xml = XmlReader.Create(reportContent))
                    {
                        // No Документ element at all yields 0.
                        if (!xml.ReadToFollowing("Документ"))
                        {
                            return 0;
                        }
                        while (xml.ReadToNextSibling("Документ"))
                        {
                            count++;
                        }
                        return count;
                    }
                } finally
                {
                    reportContent.Position = position;
                }
            }
            catch (XmlException)
            {
                //если формат данных кривой и XmlException
                return 0;
            }
        }
        /// <summary>
        /// Held only for GetDocCount; the constructor guarantees that it is seekable.
        /// </summary>
        readonly Stream reportContent;
        /// <summary>
        /// Shared culture used by FormatDate to read dates.
        /// </summary>
        static readonly CultureInfo russianCulture = new CultureInfo("ru-RU");
    }
}
