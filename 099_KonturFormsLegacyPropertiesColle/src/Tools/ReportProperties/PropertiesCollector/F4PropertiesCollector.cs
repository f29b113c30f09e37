/*
 * Fills the collection from XML reports. It first splits ИдФайл through FnsHelper into
 * IdFilePrefix, idPol, mriCode, correctFileName and sender INN/KPP. It then adds payer, sender
 * contact and representative data, a flag for whether the form's content type is Code, and
 * reporting-period properties. For one gfv the period is derived from a date requisite instead of
 * explicit year and period fields, and BossName comes from the first of several name paths that
 * yields a value.
 */
using System;
using System.Globalization;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Trash;
using TelnoVik.LIT.DOM;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.DataLoad;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class F4PropertiesCollector : XmlPropertiesCollector
    {
        private readonly CultureInfo russianCultureInfo = CultureInfo.GetCultureInfo("ru-RU");

        public F4PropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
            : base(gfv, classificationSnapshot)
        {
            helper = new FnsHelper(classificationSnapshot);
        }

        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            AddPropertiesFromIdFile(reader);
            // Name from НПИП/ФИОИП, else from НПФЛ/ФИОФЛ, joined with spaces; it becomes the payer
            // name when НПЮЛ@НаимОрг is missing and is also stored as fioFl.
            string предРук = reader.ReadFio("НПИП/ФИОИП", " ") ?? reader.ReadFio("НПФЛ/ФИОФЛ", " ");
            string payerName = reader.Read("НПЮЛ@НаимОрг") ?? предРук;

            AddPayerProperties(reader.Read("НПЮЛ@ИННЮЛ"), reader.Read("ИННФЛ") ?? reader.Read("ИННИП"), reader.Read("КПП"), payerName);
            AddProperty("dolzhnOtpr", reader.Read("ИдОтпр@ДолжОтв"));
            AddProperty("phone", reader.Read("ИдОтпр@Тлф"));
            AddProperty("email", reader.Read("ИдОтпр@E-mail"));
            AddProperty("fioOtpr", reader.ReadFio("ИдОтпр/ФИООтв", " "));
            AddProperty("fioRuk", reader.ReadFio("НПЮЛ/СвРукОрг", " "));
            AddProperty("naimDocUpPred", reader.Read("СвПред@НаимДокПред"));
            AddProperty("fioPred", reader.ReadFio("СвПред/ФИОПред", " "));
            AddProperty("fioFl", предРук);

            bool mriCodeProvidedByForm = classificationSnapshot.ClassificationTrash.GetContentType(gfv) ==
                                         ContentType.Code;
            // Stored as lowercase "true" or "false" rather than bool's "True" or "False".
            AddProperty("mriCodeProvidedByForm", mriCodeProvidedByForm.ToString().ToLower());
            AddProperty("IdFile", reader.Read("ИдФайл"));

            // This gfv takes its period from ДатаСредСпЧисл; every other gfv reads year and period
            // directly.
            if (gfv == 100501)
            {
                AddMeanAccProperties(reader.Read("ВидДок"), reader.Read("ДатаСредСпЧисл"));
            }
            else
            {
                AddReportProperties(reader.Read("ВидДок"), reader.Read("ГодПериодОтч"), reader.Read("ПериодОтч"), null,
                                    null, null);
            }
            AddProperty("naimOrgUpPred", reader.Read("СвПред/НаимОргПред"));
            // The eight paths are tried in order and the first non-null name wins.
            AddProperty("BossName",
                        reader.ReadFio("СвРукОрг", " ") ?? reader.ReadFio("СведРукОрг", " ") ??
                        reader.ReadFio("НПФЛ/ФИОФЛ", " ") ?? reader.ReadFio("СведФЛ1/ФИОФЛ", " ") ??
                        reader.ReadFio("НПФЛ3/ФИОФЛ", " ") ?? reader.ReadFio("НПИП/ФИОИП", " ") ??
                        reader.ReadFio("ФИОИП", " ") ?? reader.ReadFio("ФИОФЛ", " "));
        }

        protected void AddPropertiesFromIdFile(XmlRequisiteReaderLegacy reader)
        {
            string IdFilePrefix, idPol, mriCode, correctFileName, senderInn, senderKpp, unusedValue;
            // unusedValue receives a seventh output that is discarded; idPol is stored under both
            // idPolFromIdFile and IDPol.
            FnsHelper.ParseIdFile(gfv, reader.Read("ИдФайл"), out IdFilePrefix, out idPol, out mriCode, out correctFileName, out senderInn, out senderKpp, out unusedValue);
            AddProperty("IdFilePrefix", IdFilePrefix);
            AddProperty("idPolFromIdFile", idPol);
            AddProperty("CorrectFileName", correctFileName);
            AddProperty("IDPol", idPol);
            AddProperty("MriCode", mriCode);
            AddProperty("senderInn", senderInn);
            AddProperty("senderKpp", senderKpp);
        }

        private void AddMeanAccProperties(string vidDoc, string date)
        {
            string year = null;
            string period = null;
            DateTime dt;
            // Parses with ru-RU date formats; both a failed parse and a year of 1 leave year and
            // period null.
            if (DateTime.TryParse(date, russianCultureInfo, DateTimeStyles.None, out dt) && dt.Year != 1)
            {
                // The period is the month before the date: "15.03.2020" gives period "02" and year
                // "2020", while a January date such as "10.01.2021" gives year "2020" and no
                // period.
                if (dt.Month == 1)
                {
                    year = (dt.Year - 1).ToString("0000");
                }
                else
                {
                    period = (dt.Month - 1).ToString("00");
                    year = dt.Year.ToString("0000");
                }
            }
            AddReportProperties(vidDoc, year, period, null, null, null);
        }
    }
}
