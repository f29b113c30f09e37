/*
 * Checks that the legacy collector factory, given a form id and a classification snapshot, returns
 * a collector that reads the payer's requisites, the signer and the period from a declaration. The
 * snapshot is built once, lazily, from the data folder's classification.xml and
 * formats-properties.xml, and the first two tests share it. The third test builds its own snapshot
 * from an edited copy of the classification, so the shared snapshot stays untouched. Each test
 * passes the declaration as a UTF-8 memory stream and reads the collected properties by key.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector;
using Kontur.FormsClassification.Core;
using Newtonsoft.Json.Linq;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.KonturFormsLegacyPropertiesColle
{
    /// <summary>
    /// The legacy factory picks the collector of a form by its classification (the shipped
    /// classification of part 097) and the collector reads the declaration's requisites.
    /// </summary>
    public class LegacyPropertiesCollectorTests
    {
        /// <summary>
        /// The form id that every test passes to the factory.
        /// </summary>
        private const int Nds508 = 115102;

        /// <summary>
        /// Built on first use and reused after that. Both files are closed as soon as the builder
        /// returns, so the builder has to consume them within the call.
        /// </summary>
        private static readonly Lazy<IClassificationSnapshot> snapshot = new Lazy<IClassificationSnapshot>(() =>
        {
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (var classification = File.OpenRead(Path.Combine(data, "classification.xml")))
            using (var formatsProperties = File.OpenRead(Path.Combine(data, "formats-properties.xml")))
                return new ClassificationSnapshotBuilder(new SilentLog()).BuildFromServerBundleStreams(classification, formatsProperties);
        });

        /// <summary>
        /// The encoding named in the XML declaration matches the Encoding.UTF8 bytes that the tests
        /// make from this text. The payer sits under НПЮЛ, and the signer's name is split over
        /// three attributes.
        /// </summary>
        private const string Declaration = @"<?xml version='1.0' encoding='utf-8'?>
<Файл ИдФайл='NO_NDS_7701_7701_7701234567770101001_20240425_1' ВерсФорм='5.08' ВерсПрог='1.0'>
  <Документ КНД='1151001' Период='21' ОтчетГод='2024' НомКорр='0' КодНО='7701' ДатаДок='25.04.2024'>
    <СвНП><НПЮЛ НаимОрг='ООО Ромашка' ИННЮЛ='7701234567' КПП='770101001' /></СвНП>
    <Подписант ПрПодп='1'><ФИО Фамилия='Иванов' Имя='Иван' Отчество='Иванович' /></Подписант>
  </Документ>
</Файл>";

        [Fact]
        public void GetCollector_Format5Declaration_CollectsPayerAndPeriod()
        {
            var collector = new LegacyPropertiesCollectorFactory().GetCollector(Nds508, snapshot.Value);

            var properties = collector.GetProperties(new MemoryStream(Encoding.UTF8.GetBytes(Declaration)));

            // The factory chooses the collector type from the form's classification; for this
            // declaration the format-5 collector is expected.
            Assert.IsType<F5PropertiesCollector>(collector);
            Assert.Equal("7701234567", properties["INN"]);
            Assert.Equal("770101001", properties["KPP"]);
            // The three name attributes are joined with single spaces, in the order surname, name,
            // patronymic.
            Assert.Equal("Иванов Иван Иванович", properties["fioPodp"]);
            Assert.Equal("21", properties["PeriodCode"]);
            // The test expects the period code 21 and the year 2024 to come out as this text.
            Assert.Equal("1 квартал 2024", properties["AccountingPeriod"]);
            // НомКорр is 0 in the declaration, and the expected value is the lowercase text false.
            Assert.Equal("false", properties["IsCorrective"]);
        }

        [Fact]
        public void GetCollector_Format5PayerUnderSvedUl_CollectsItsKppAndName()
        {
            // Only the payer's element name changes, so the test shows that INN, KPP and the
            // organization name are also found under СведЮЛ.
            var declaration = Declaration.Replace("<НПЮЛ НаимОрг='ООО Ромашка' ИННЮЛ='7701234567' КПП='770101001' />",
                "<СведЮЛ НаимОрг='ООО Ромашка' ИННЮЛ='7701234567' КПП='770101001' />");

            var properties = new LegacyPropertiesCollectorFactory().GetCollector(Nds508, snapshot.Value)
                .GetProperties(new MemoryStream(Encoding.UTF8.GetBytes(declaration)));

            Assert.Equal("7701234567", properties["INN"]);
            Assert.Equal("770101001", properties["KPP"]);
            Assert.Equal("ООО Ромашка", properties["PayerName"]);
        }

        [Fact]
        public void GetCollector_DeclarationOfAFormReturningPayments_CollectsThePaymentOrder()
        {
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var classification = XDocument.Load(Path.Combine(data, "classification.xml"));
            // The attribute is set only on the in-memory copy, so the file on disk and the shared
            // snapshot keep their old values. Single throws if the classification holds no format
            // with id 151, or more than one.
            classification.Descendants("format").Single(f => (string)f.Attribute("id") == "151").SetAttributeValue("returnPaymentProperties", "1");
            IClassificationSnapshot returningPayments;
            using (var formatsProperties = File.OpenRead(Path.Combine(data, "formats-properties.xml")))
                returningPayments = new ClassificationSnapshotBuilder(new SilentLog()).BuildFromServerBundleStreams(
                    new MemoryStream(Encoding.UTF8.GetBytes(classification.ToString())), formatsProperties);
            // Adds one payment line inside Документ, which gives the collector a single KBK, OKTMO
            // and sum to put into the order.
            var declaration = Declaration.Replace("</Документ>",
                "<НДС><СумУплНП ОКТМО='45000000' КБК='18210301000011000110' СумПУ_173.1='1500' /></НДС></Документ>");

            var properties = new LegacyPropertiesCollectorFactory().GetCollector(Nds508, returningPayments)
                .GetProperties(new MemoryStream(Encoding.UTF8.GetBytes(declaration)));

            // The payment order comes back as JSON text under a single key. Assert.Single fails
            // unless exactly one payment was collected.
            var order = JObject.Parse(properties["paymentOrderJson"]);
            var payment = Assert.Single(order["PaymentInfos"]);
            Assert.Equal("18210301000011000110", (string)payment["KBK"]);
            Assert.Equal("45000000", (string)payment["OKTMO"]);
            Assert.Equal("1500", (string)payment["Sum"]);
            // The order's year and period code come from the document's attributes, since the
            // payment line carries neither.
            Assert.Equal("2024", (string)order["Year"]);
            Assert.Equal("21", (string)order["PeriodCode"]);
        }
    }
}
