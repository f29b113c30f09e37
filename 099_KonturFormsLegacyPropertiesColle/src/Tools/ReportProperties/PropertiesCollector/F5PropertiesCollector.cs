/*
 * Collects report properties from tax-declaration XML into the shared name/value collection.
 * GetProperties lets the base pass fill the collection through Collect, and then, if the
 * payment-order helper asks for it, parses the stream again to add one extra property. Collect
 * takes file-name parts from ИдФайл and picks one payer layout out of many alternative element
 * paths. It then copies signer and taxpayer fields and derives the report period by form-specific
 * rules. Later steps read keys written earlier, such as prPodp and the accounting-period keys, so
 * the order of calls inside Collect and GetProperties matters.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.DataLoad;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    public class F5PropertiesCollector : XmlPropertiesCollector
    {
        /// <summary>
        /// Decides whether the payment-order property is needed and computes it from the loaded
        /// document. It is built per form version in the constructor.
        /// </summary>
        protected readonly IPaymentOrderHelper paymentOrderHelper;
        /// <summary>
        /// Dates are parsed with this fixed culture, so a day-first date such as 15.03.2023 is read
        /// the same way whatever the machine culture is.
        /// </summary>
        protected readonly CultureInfo russianCultureInfo = CultureInfo.GetCultureInfo("ru-RU");

        public F5PropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot)
        {
            helper = new FnsHelper(classificationSnapshot);
            paymentOrderHelper = new PaymentOrderHelper(gfv, classificationSnapshot);
        }

        public override NameValueCollection GetProperties(Stream file)
        {
            base.GetProperties(file);
            // The check looks at the properties already collected, so it must run after the base
            // pass. The extra property is added only when the check returns true.
            if (paymentOrderHelper.NeedCollect(properties))
                AddPaymentOrderProperties(file);
            return properties;
        }

        #region Payer props
        /// <summary>
        /// Probes payer locations in a fixed order and uses the first whose INN value is present. A
        /// file with both an НПЮЛ and an НПФЛ block therefore goes through the НПЮЛ branch.
        /// AddUlPayerProperties branches record INN, KPP and the organisation name.
        /// AddFlPayerProperties branches record INN and a space-joined FIO, trying a nested path
        /// before a top-level one.
        /// </summary>
        private void AddPayerProperties(XmlRequisiteReaderLegacy reader)
        {
            string inn;

            if ((inn = reader.Read("НПЮЛ@ИННЮЛ")) != null)
                AddUlPayerProperties(inn, reader.Read("НПЮЛ@КПП"), reader.Read("НПЮЛ@НаимОрг") ?? reader.Read("НПЮЛ@НаимЮЛ"));
            else if ((inn = reader.Read("НПФЛ@ИННФЛ") ?? reader.Read("НПФЛ/ИННФЛ")) != null)
                AddFlPayerProperties(inn, reader.ReadFio("НПФЛ/ФИО", " ") ?? reader.ReadFio("ФИО", " "));
            else if ((inn = reader.Read("НПИП@ИННИП")) != null)
                AddFlPayerProperties(inn, reader.ReadFio("НПИП/ФИОИП", " ") ?? reader.ReadFio("ФИОИП", " "));
            else if ((inn = reader.Read("НПИП@ИННФЛ")) != null)
                AddFlPayerProperties(inn, reader.ReadFio("НПИП/ФИОИП", " ") ?? reader.ReadFio("ФИОИП", " "));
            else if ((inn = reader.Read("СведФЛ1@ИННФЛ")) != null)
                AddFlPayerProperties(inn, reader.ReadFio("ФИОФЛ", " "));
            else if ((inn = reader.Read("СвПрУчЦБ@ИННЮЛ")) != null)
                AddUlPayerProperties(inn, reader.Read("СвПрУчЦБ@КПП"), reader.Read("СвПрУчЦБ@НаимОрг"));
            else if ((inn = reader.Read("СвНП/СведЮЛ@ИННЮЛ")) != null)
                AddUlPayerProperties(inn, reader.Read("СвНП/СведЮЛ@КПП"), reader.Read("СвНП/СведЮЛ@НаимОрг"));
            else if ((inn = reader.Read("СвНП/СведИП@ИННИП")) != null)
                AddFlPayerProperties(inn, reader.ReadFio("СведИП/ФИОИП", " "));
            else if ((inn = reader.Read("СвНП/СведИП@ИННФЛ")) != null)
                AddFlPayerProperties(inn, reader.ReadFio("СведИП/ФИОИП", " "));
            else if ((inn = reader.Read("СведЮЛ@ИННЮЛ")) != null)
                AddUlPayerProperties(inn, reader.Read("СведЮЛ@КПП"), reader.Read("СведЮЛ@НаимОрг"));
            else if ((inn = reader.Read("СведИП@ИННИП")) != null)
                AddFlPayerProperties(inn, reader.ReadFio("ФИОИП", " "));
            else if ((inn = reader.Read("СвНП@ИННЮЛ")) != null)
                AddUlPayerProperties(inn, reader.Read("СвНП@КПП"), reader.Read("СвНП@НаимОрг"));
            else if ((inn = reader.Read("СвНП@ИННФЛ")) != null)
                AddFlPayerProperties(inn, reader.ReadFio("СвНП/ФИО", " "));
            else 
            {
                // No known INN location matched. Values from shorter paths go to the base
                // overload, and fioNP is still filled from the НПИП or НПФЛ name.
                AddPayerProperties(reader.Read("НПЮЛ@ИННЮЛ"), reader.Read("ИННФЛ") ?? reader.Read("ИННИП"),
                    reader.Read("КПП"), reader.Read("НПЮЛ@НаимОрг"));
                AddProperty("fioNP", reader.ReadFio("НПИП/ФИОИП", " ") ?? reader.ReadFio("НПФЛ/ФИО", " "));
            }
        }

        /// <summary>
        /// INN and KPP are passed on even when null. PayerName is added only for a non-empty name.
        /// </summary>
        protected void AddUlPayerProperties(string inn, string kpp, string naimOrg)
        {
            AddProperty("INN", inn);
            AddProperty("KPP", kpp);
            if (!string.IsNullOrEmpty(naimOrg))
                AddProperty("PayerName", naimOrg);
        }

        /// <summary>
        /// The same name feeds both PayerName and fioNP. Both are skipped when the name is null or
        /// empty.
        /// </summary>
        protected void AddFlPayerProperties(string inn, string fio)
        {
            AddProperty("INN", inn);
            if (!string.IsNullOrEmpty(fio))
                AddProperty("PayerName", fio);
            if (!string.IsNullOrEmpty(fio))
                AddProperty("fioNP", fio);
        }
        #endregion

        /// <summary>
        /// Runs in stages: ИдФайл parsing and payer detection, then plain field copies, then period
        /// derivation, then flags that depend on the signer. NeedBossName and
        /// FormWithRepresentative read properties["prPodp"], which is written here only for
        /// non-warrant forms. For warrant forms that lookup gives whatever prPodp already holds, or
        /// null if the key is absent.
        /// </summary>
        protected override void Collect(XmlRequisiteReaderLegacy reader)
        {
            AddPropertiesFromIdFile(reader);
            AddPayerProperties(reader); // pn

            AddProperty("ПоМесту", reader.Read("ПоМесту")); // mestonah

            AddProperty("КодНО", reader.Read("КодНО")); // code

            AddProperty("ВерсПрог", reader.Read("ВерсПрог")); // vpro

            AddProperty("okved", reader.Read("СвНП@ОКВЭД")); // okved

            AddProperty("phone", reader.Read("Тлф")); // tlph

            AddProperty("OKTMO", reader.Read("СвНП@ОКТМО")); // oktmo

            AddProperty("reorganizationForm", reader.Read("СвРеоргЮЛ@ФормРеорг")); // reorgform
            AddProperty("reorganizationInn", reader.Read("СвРеоргЮЛ@ИННЮЛ")); // reorginn
            AddProperty("reorganizationKpp", reader.Read("СвРеоргЮЛ@КПП")); // reorgkpp
            AddProperty("NomPor", reader.Read("НомПор")); // npor
            AddProperty("NomInMatK", reader.Read("НомИнМатК")); // NomInMatK
            AddProperty("PrizPlat", reader.Read("СвНП@ПризПлат")); // prplt
            AddProperty("DataRasch", reader.Read("ДатаРасч")); // profitDate
            AddProperty("NomDogIT", reader.Read("СвНП@НомДогИТ")); // NomDogIT
            AddProperty("fioPodp", reader.ReadFio("Подписант/ФИО", " ")); // fiopodp
            AddProperty("naimDocUpPred", reader.Read("Подписант/СвПред@НаимДок"));

            // The signer organisation, the signer sign and ПризОтпрУП are collected only for forms
            // the classification does not mark as a warrant. ПрОтпр is skipped when its value is
            // empty.
            if (!classificationSnapshot.ClassificationTrash.IsSomeWarrant(gfv))
            {
                AddProperty("naimOrgUpPred", reader.Read("Подписант/СвПред@НаимОрг")); // naimOrgUpPred
                AddProperty("prPodp", reader.Read("Подписант@ПрПодп")); // prPodp
                string nu = reader.Read("ПризОтпрУП");
                if (!string.IsNullOrEmpty(nu))
                    AddProperty("ПрОтпр", nu);
            }
            if (classificationSnapshot.ClassificationTrash.IsBuhStatActualForm(gfv))
                AddProperty("OKPO", reader.Read("СвНП@ОКПО")); // okpo

            // тернируем номер корректировки здесь, т.к. для разных форм правила разные
            string nomkor = reader.Read("НомКорр");

            // For this form group the correction number passed is "0" and the period code is "34".
            // The year is the four-digit year of ДатаНачОсв, so 01.01.2023 gives "2023".
            if (IdHelperCore.GetGF(gfv) == 107000) // 1110107
            {
                DateTime.TryParse(reader.Read("ДатаНачОсв"), russianCultureInfo, DateTimeStyles.None, out var date);

                AddReportProperties("0", date.Year.ToString("0000"), "34", null, null, null);
            }
            else if (IdHelperCore.GetGF(gfv) == 116000) // 1110449
            {
                // When ДатаРасч parses, its year is used and the period code is fixed at "34"; for
                // example, "15.03.2023" gives year "2023". Otherwise the file's own ОтчетГод and
                // Период are used.
                if (DateTime.TryParse(reader.Read("ДатаРасч"), russianCultureInfo, DateTimeStyles.None, out var date))
                    AddReportProperties(nomkor, date.Year.ToString("0000"), "34", null, null, null);
                else
                    AddReportProperties(nomkor, reader.Read("ОтчетГод"), reader.Read("Период"), null, null, null);
            }
            else if (classificationSnapshot.ClassificationTrash.IsRepresentation(gfv) &&
                     !classificationSnapshot.ClassificationTrash.IsRepresentationWarrant(gfv))
            {
                string datePath = GetDatePath();

                string cpPath = GetPeriodCodePath();
                string repYearPath = GetYearPath();
                string beginPath = GetBeginPeriodPath();
                string endPath = GetEndPeriodPath();


                // Sources are tried in order: single date, then year with period code, then a
                // begin/end pair. datePath is checked with string.IsNullOrEmpty, so a null datePath
                // goes on to the next checks.
                if (!string.IsNullOrEmpty(datePath)) AddReportProperties(nomkor, null, null, reader.Read(datePath), null, null);
                else if (!string.IsNullOrEmpty(repYearPath)) AddReportProperties(nomkor, reader.Read(repYearPath), reader.Read(cpPath), null, null, null);
                else if (!string.IsNullOrEmpty(beginPath) && !string.IsNullOrEmpty(endPath)) AddReportProperties(nomkor, null, null, null, reader.Read(beginPath), reader.Read(endPath));
                else // в неизвестном случае все равно, что-то записывать нужно
                {
                    // Only the correction number is stored, and the description carries the form's
                    // format code.
                    AddCorrProperties(nomkor);
                    AddProperty("AccountDescription", "код: " + helper.GetFormatCode(gfv));
                }
            }
            else
            {
                // Every candidate source is read and passed at once. AddReportProperties decides
                // which of them forms the period.
                AddReportProperties(nomkor, reader.Read("ОтчетГод"), reader.Read("Период"),
                                    reader.Read(GetDatePath()),
                                    reader.Read(GetBeginPeriodPath()),
                                    reader.Read(GetEndPeriodPath()));
            }

            // bool.ToString gives "True" or "False", and ToLower turns it into "true" or "false".
            // The value is "true" only when the form's content type is Ndfl.
            var isMriPrincipleFull = classificationSnapshot.ClassificationTrash.GetContentType(gfv) == ContentType.Ndfl;
            AddProperty("mriCodeProvidedByForm", isMriPrincipleFull.ToString().ToLower());

            AddProperty("naimDocUpPred", reader.Read("Подписант/СвПред@НаимДок"));

            // BossName takes the first FIO found, in order: signer, НПЮЛ, НПФЛ, СведФЛ1, then
            // НПФЛ3.
            if (classificationSnapshot.ClassificationTrash.NeedBossName(gfv, properties["prPodp"]))
                AddProperty("BossName", reader.ReadFio("Подписант/ФИО", " ")
                                     ?? reader.ReadFio("НПЮЛ/ФИО", " ")
                                     ?? reader.ReadFio("НПФЛ/ФИО", " ")
                                     ?? reader.ReadFio("СведФЛ1/ФИОФЛ", " ")
                                     ?? reader.ReadFio("НПФЛ3/ФИОФЛ", " "));

            if (classificationSnapshot.ClassificationTrash.FormWithRepresentative(gfv, properties["prPodp"]))
                AddProperty("FormWithRepresentative", "true");
        }

        /// <summary>
        /// ParseIdFile splits the ИдФайл value into the parts stored below. For forms that
        /// IsBuhStatActualForm accepts, IDPol comes from Документ@КодТОГС and the id parsed from
        /// the file name is kept as PrevIDPol. For other forms, IDPol is the parsed id.
        /// </summary>
        protected void AddPropertiesFromIdFile(XmlRequisiteReaderLegacy reader)
        {
            AddProperty("ИдФайл", reader.Read("ИдФайл")); // IDFile
            FnsHelper.ParseIdFile(gfv, reader.Read("ИдФайл"), out string prefix, out string idPol,
                out string mri, out string corrFileName, out string inn, out string kpp, out string docId);
            AddProperty("idPolFromIdFile", idPol); // idPolFromIdFile
            AddProperty("CorrectFileName", corrFileName); // CorrectFileName
            bool buhStatActual = classificationSnapshot.ClassificationTrash.IsBuhStatActualForm(gfv);
            AddProperty("IDPol", buhStatActual ? reader.Read("Документ@КодТОГС") : idPol); // idpol
            if (buhStatActual)
                AddProperty("PrevIDPol", idPol);
            AddProperty("MriCode", mri); // mrikod
            AddProperty("senderInn", inn); // senderInn
            AddProperty("senderKpp", kpp); // senderKpp
            AddProperty("senderName", reader.Read("СвПред@НаимОрг")); // senderName
            AddProperty("IdFilePrefix", prefix);
            AddProperty("docId", docId);
        }

        /// <summary>
        /// Rewinds the stream and loads the whole document again, so the stream must be seekable.
        /// The period string is built only when both AccountingPeriodBegin and AccountingPeriodEnd
        /// parse as long; otherwise it is null. Those keys, AccountingYear and PeriodCode must
        /// already be in properties, which is why this runs after the base pass. ДатаДок is passed
        /// as null when /Файл/Документ or its attribute is missing.
        /// </summary>
        protected void AddPaymentOrderProperties(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var doc = XDocument.Load(System.Xml.XmlReader.Create(stream));

            string period = long.TryParse(properties["AccountingPeriodBegin"], out var begin) &&
                            long.TryParse(properties["AccountingPeriodEnd"], out var end)
                ? helper.PreparePeriod(begin, end, true)
                : null;
            
            string основФ = doc.XPathSelectElement("/Файл/Документ")?.Attribute("ДатаДок")?.Value;

            AddProperty(paymentOrderHelper.PropertyName, paymentOrderHelper.CollectProperty(doc, основФ, period, properties["AccountingYear"], properties["PeriodCode"]));
        }

        /// <summary>
        /// Returns null unless КодРегион is present. Otherwise it reads nine attributes of the
        /// named element and hands them to GetAddress.
        /// </summary>
        protected string ReadAddress(string nodeName, XmlRequisiteReaderLegacy reader)
        {
            return reader.Read(nodeName + "@КодРегион") == null
                ? null
                : GetAddress(
                reader.Read(nodeName + "@КодРегион"),
                reader.Read(nodeName + "@Индекс"),
                reader.Read(nodeName + "@Район"),
                reader.Read(nodeName + "@Город"),
                reader.Read(nodeName + "@НаселПункт"),
                reader.Read(nodeName + "@Улица"),
                reader.Read(nodeName + "@Дом"),
                reader.Read(nodeName + "@Корпус"),
                reader.Read(nodeName + "@Кварт"));
        }

        /// <summary>
        /// Joins ten fields with commas behind the fixed leading value, and null parts become
        /// empty. For example, only an index of 101000 and a code of 77 give
        /// "643,101000,77,,,,,,,".
        /// </summary>
        protected string GetAddress(string code, string index, string district, string city, string locality,
                                          string street, string house, string housing, string flat)
        {
            if (code == null)
                return null;

            return "643," + index + "," + code + "," + district + "," + city + "," + locality + "," + street + "," + house + "," + housing + "," + flat;
        }

        protected string ReadUdLichn(string nodeName, XmlRequisiteReaderLegacy reader)
        {
            string kvd = reader.Read(nodeName + "@КодВидДок");
            string snd = reader.Read(nodeName + "@СерНомДок");
            return GetUdLichn(kvd, snd);
        }

        /// <summary>
        /// Returns null only when both parts are missing. Otherwise it gives "code,number" with any
        /// missing part left empty, so (null, "4510 123456") gives ",4510 123456".
        /// </summary>
        protected string GetUdLichn(string code, string number)
        {
            if (code == null && number == null)
                return null;
            return code + "," + number;
        }

        /// <summary>
        /// Returns null only when both f and i are null. The third part is appended with a space
        /// only when it is non-empty, so ("F", "I", null) gives "F I".
        /// </summary>
        protected string GetFio(string f, string i, string o)
        {
            if (f == null && i == null)
                return null;
            return f + " " + i + (!string.IsNullOrEmpty(o) ? " " + o : o);
        }
    }
}
