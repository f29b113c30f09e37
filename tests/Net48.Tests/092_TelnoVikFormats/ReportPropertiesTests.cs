using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Resolver;
using TelnoVik.Formats;
using TelnoVik.Formats.Fns;
using TelnoVik.Formats.Fss;
using TelnoVik.Formats.Stat;
using TelnoVik.LIT.DOM.Documents.PFR;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.TelnoVikFormats
{
    /// <summary>
    /// Reads the properties and reporting period of reports the way the legacy documents factory wires
    /// the readers: the form is resolved by the classification, then the form's properties getter and
    /// reporting period reader read the file.
    /// </summary>
    public class ReportPropertiesTests
    {
        /// <summary>
        /// Serves one fixed snapshot; the events are never raised, so consumers never see a rebuild
        /// or update. Warning 67 about unused events is silenced for them.
        /// </summary>
        private sealed class SnapshotProvider : IClassificationProvider
        {
            public SnapshotProvider(IClassificationSnapshot snapshot) => Snapshot = snapshot;
            public IClassificationSnapshot Snapshot { get; }
#pragma warning disable 67
            public event Action<IClassificationSnapshot> OnBuild;
            public event Action<IClassificationSnapshot> OnUpdate;
            public event Action<string> OnResourceUnitingError;
#pragma warning restore 67
            public void Dispose() { }
        }

        /// <summary>
        /// Built once and shared by the tests. The snapshot is built inside the using blocks, so
        /// the builder must read both files fully before they close.
        /// </summary>
        private static readonly Lazy<IClassificationProvider> shippedClassification = new Lazy<IClassificationProvider>(() =>
        {
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (var classification = File.OpenRead(Path.Combine(data, "classification.xml")))
            using (var formatsProperties = File.OpenRead(Path.Combine(data, "formats-properties.xml")))
                return new SnapshotProvider(new ClassificationSnapshotBuilder(new SilentLog()).BuildFromServerBundleStreams(classification, formatsProperties));
        });

        /// <summary>
        /// Matches the binding mask 4\d{5} below, so the stat properties and stat-months
        /// conversions apply to it.
        /// </summary>
        private const int StatMonthlyForm = 461001;

        /// <summary>
        /// A classification of one monthly statistics form (group 4), its period value n being month n.
        /// </summary>
        private static readonly Lazy<IClassificationProvider> statClassification = new Lazy<IClassificationProvider>(() =>
        {
            const string classification =
                "<classification xmlns:fp='format-properties'><group id='4' name='Росстат'>" +
                "<format id='610' name='Сведения о производстве' shortName='П-1' periods='1000'>" +
                "<variant id='1' periodbegin='01.01.2020' description='с 2020 года' /></format></group></classification>";
            // Twelve conversions, one per month: code -1000-3 gives period value 3. The 1000
            // matches the format's periods attribute.
            var months = string.Concat(Enumerable.Range(1, 12).Select(m =>
                $"<fp:conversion property-name='period' code='-1000-{m}' value='{m}' />"));
            var formatsProperties =
                "<fp:formats xmlns:fp='formats-properties.xsd'><fp:properties><fp:set name='stat'>" +
                "<fp:property name='period' path='/report/@period' format-name='period' />" +
                "<fp:property name='year' path='/report/@year' format-name='year' /></fp:set></fp:properties>" +
                "<fp:conversions><fp:set name='stat-months'>" + months + "</fp:set></fp:conversions>" +
                "<fp:bindings><fp:binding mask-param='id' mask-regexp='4\\d{5}' properties-set='stat' conversions-set='stat-months' /></fp:bindings></fp:formats>";
            using (var classificationStream = new MemoryStream(Encoding.UTF8.GetBytes(classification)))
            using (var formatsPropertiesStream = new MemoryStream(Encoding.UTF8.GetBytes(formatsProperties)))
                return new SnapshotProvider(new ClassificationSnapshotBuilder(new SilentLog()).BuildFromServerBundleStreams(classificationStream, formatsPropertiesStream));
        });

        /// <summary>
        /// Text is encoded with code page 1251 and declared as windows-1251, so Cyrillic element
        /// names decode as written.
        /// </summary>
        private static Stream Windows1251(string xml) => new MemoryStream(Encoding.GetEncoding(1251).GetBytes("<?xml version=\"1.0\" encoding=\"windows-1251\"?>" + xml));

        [Fact]
        public void FnsDeclaration_PropertiesAndReportingPeriod()
        {
            var provider = shippedClassification.Value;
            using (var content = Windows1251(
                       "<Файл ИдФайл=\"NO_NDS_7701_7701_7701234567770101001_20240420_A1B2\" ВерсПрог=\"1.0\" ВерсФорм=\"5.08\">" +
                       "<Документ КНД=\"1151001\" ДатаДок=\"20.04.2024\" Период=\"21\" ОтчетГод=\"2024\" КодНО=\"7701\" НомКорр=\"0\">" +
                       "<СвНП><НПЮЛ НаимОрг=\"ООО Ромашка\" ИННЮЛ=\"7701234567\" КПП=\"770101001\" /></СвНП></Документ></Файл>"))
            {
                var document = new FnsDocumentFactory(provider).Create(content);

                // Gfv is the form the classification resolves for the file, not the КНД value it
                // contains.
                Assert.Equal(115102, document.Gfv);
                // Period code 21 with year 2024 reads as the first quarter, 1 January to 31 March;
                // the raw code stays in AdditionalProperties.
                Assert.Equal(new DatePeriod(new DateTime(2024, 1, 1), new DateTime(2024, 3, 31)), document.ReportingPeriod);
                Assert.Equal("7701234567", document.TaxPayer.Inn);
                Assert.Equal("770101001", document.TaxPayer.Kpp);
                Assert.Equal("7701", document.IfnsCode);
                Assert.Equal("7701", document.KodNo);
                Assert.Equal("21", document.AdditionalProperties.GetValueOrDefault("ReportingPeriodCode"));
            }
        }

        /// <summary>
        /// Records only message templates so a test can tell which path the factory took;
        /// ForContext returns itself so contextual logs still land here.
        /// </summary>
        private sealed class RecordingLog : ILog
        {
            public readonly List<string> Messages = new List<string>();
            public void Log(LogEvent @event) => Messages.Add(@event.MessageTemplate);
            public bool IsEnabledFor(LogLevel level) => true;
            public ILog ForContext(string context) => this;
        }

        [Fact]
        public void FlashForm_PropertiesCollectedLocallyByItsRules()
        {
            var log = new RecordingLog();
            using (var content = Windows1251(
                       "<Файл ИдФайл=\"NO_PRIB_7701_7701_7701234567770101001_20240325_C3D4\" ВерсПрог=\"1.0\" ВерсФорм=\"5.08\">" +
                       "<Документ КНД=\"1151006\" ДатаДок=\"25.03.2024\" Период=\"34\" ОтчетГод=\"2023\" КодНО=\"7701\" НомКорр=\"0\">" +
                       "<СвНП><НПЮЛ НаимОрг=\"ООО Ромашка\" ИННЮЛ=\"7701234567\" КПП=\"770101001\" /></СвНП></Документ></Файл>"))
            {
                var document = (IFnsDocument)new DocumentsFactory(shippedClassification.Value).Create(content, mode: DocumentsFactoryMode.LocalFlashWithFallback, log: log);

                // Exactly one message: local collection succeeded and the fallback never ran.
                Assert.Equal(new[] {"Local Flash collect"}, log.Messages);
                Assert.Equal(110601, document.Gfv);
                Assert.Equal("ООО Ромашка", document.TaxPayer.FullName);
                Assert.Equal("7701234567", document.TaxPayer.Inn);
                Assert.Equal("770101001", document.TaxPayer.Kpp);
                // Period code 34 with year 2023 gives the whole year 2023.
                Assert.Equal(new DatePeriod(new DateTime(2023, 1, 1), new DateTime(2023, 12, 31)), document.ReportingPeriod);
                Assert.Equal("7701", document.IfnsCode);
                Assert.Equal("7701", document.KodNo);
                Assert.Equal("ОТЧЕТНОСТЬНП", document.InfType);
                Assert.Equal("2023", document.AdditionalProperties.GetValueOrDefault("ReportingYear"));
                Assert.Equal("34", document.AdditionalProperties.GetValueOrDefault("ReportingPeriodCode"));
                // Filename is the ИдФайл attribute plus .xml.
                Assert.Equal("NO_PRIB_7701_7701_7701234567770101001_20240325_C3D4.xml", document.AdditionalProperties.GetValueOrDefault("Filename"));
            }
        }

        [Fact]
        public void PfrReport_HeaderAndReportingPeriod()
        {
            using (var content = Windows1251(
                       "<ФайлПФР><ИмяФайла>PFR-700-Y-2014-ORG-087-101-000001-DCK-00001-DPT-000000-DCK-00000.XML</ИмяФайла>" +
                       "<ПачкаВходящихДокументов><ВХОДЯЩАЯ_ОПИСЬ>" +
                       "<СоставительПачки><НалоговыйНомер><ИНН>7701234567</ИНН><КПП>770101001</КПП></НалоговыйНомер>" +
                       "<НаименованиеОрганизации>ООО Ромашка</НаименованиеОрганизации><РегистрационныйНомер>087-101-000001</РегистрационныйНомер></СоставительПачки>" +
                       "<НомерПачки><Основной>00001</Основной></НомерПачки>" +
                       "<СоставДокументов><Количество>1</Количество><НаличиеДокументов>" +
                       "<ТипДокумента>РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ_2014</ТипДокумента>" +
                       "<Количество>1</Количество></НаличиеДокументов></СоставДокументов>" +
                       "<ОтчетныйПериод><Квартал>2</Квартал><Год>2014</Год></ОтчетныйПериод><НомерКорректировки>1</НомерКорректировки>" +
                       "</ВХОДЯЩАЯ_ОПИСЬ></ПачкаВходящихДокументов></ФайлПФР>"))
            {
                var document = new PfrDocumentFactory(content).GetPfrDocument();

                Assert.Equal("РСВ-1", document.FormName);
                Assert.Equal("087-101-000001", document.PFRRegistrationNumber);
                Assert.Equal("7701234567", document.Inn);
                Assert.Equal("ООО Ромашка", document.EmployerName);
                // The batch number 00001 parses to 1.
                Assert.Equal(1, document.BatchNumber);
                Assert.Equal("1", document.CorrectionType);
                // Quarter 2 of 2014 gives 1 January to 30 June: the period runs from the year
                // start, not the quarter alone.
                Assert.Equal(new DatePeriod(new DateTime(2014, 1, 1), new DateTime(2014, 6, 30)), new DatePeriod(document.ReportingPeriod));
            }
        }
    
        [Fact]
        public void FssReport_QuarterlyFormDescribesItsPeriod()
        {
            using (var content = Windows1251("<F4REPORT><TITLE REG_NUM=\"7701000001\" INN=\"7701234567\" KPP=\"770101001\" " +
                                             "NAME=\"ООО Ромашка\" YEAR_NUM=\"2024\" QUART_NUM=\"3\" NumCorr=\"0\" KPS_NUM=\"1\" /></F4REPORT>"))
            {
                var document = new FssDocumentsFactory(shippedClassification.Value).Create(content);

                Assert.Equal("1 квартал 2024", document.PeriodDescription);
            }
        }

        [Fact]
        public void StatReport_PropertiesAndReportingPeriod()
        {
            // The code attribute is split by position: OKUD 0601012, Idf 345, Idp 678; okpo is
            // read separately.
            using (var content = Windows1251("<report code=\"0601012345678\" year=\"2024\" period=\"3\" okpo=\"12345678\" />"))
            {
                var getter = new StatPropertiesGetter(statClassification.Value, StatMonthlyForm, content);

                Assert.Equal(StatDocumentType.Type1, getter.ReportType);
                Assert.Equal("12345678", getter.Okpo);
                Assert.Equal("0601012", getter.Okud);
                Assert.Equal("345", getter.Idf);
                Assert.Equal("678", getter.Idp);
                Assert.Equal(3, getter.PeriodCode);
                // Period 3 goes through the stat-months conversion to month 3, so 1 to 31 March
                // 2024.
                Assert.Equal(new DatePeriod(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)), getter.Period);
                // Only the prefix is pinned: Okud_Idf_Idp_Okpo_year_period, then an empty field
                // and a part the test does not check.
                Assert.StartsWith("0601012_345_678_12345678_2024_3__", getter.FileName);
                // Gfv is the form id passed to the getter, surfaced as a string.
                Assert.Equal("461001", getter.AdditionalProperties.GetValueOrDefault("Gfv"));
            }
        }
    }
}
