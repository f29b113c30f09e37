/*
 * Checks that a form whose classification variant names a props set and the Flash collection mode
 * gets a collector compiled from rule files, which the resource provider reads from a temporary
 * folder. The constructor writes the two rule files named in the props set into a new folder, and
 * Dispose deletes that folder, so each test instance works with a folder of its own. The snapshot
 * is built from the inline classification and formats-properties texts. The test then checks the
 * collected key-value pairs, including one summed value and one property that appears once per
 * matched line.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Kontur.Forms.PropertiesCollector;
using Kontur.FormsClassification.Core;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.KonturFormsPropertiesCollector
{
    /// <summary>
    /// A form whose classification names a set of rules: the factory compiles the rules read
    /// through the resource provider and collects the properties of a declaration.
    /// </summary>
    public class FlashPropertiesCollectorTests : IDisposable
    {
        private const int Nds = 115101;

        /// <summary>
        /// The variant's props-set points to the nds set in FormatsProperties, whose items are the
        /// names of the two rule files that the constructor writes.
        /// </summary>
        private const string Classification = @"<?xml version='1.0' encoding='utf-8'?>
<classification xmlns:fp='format-properties'>
  <group id='1' name='ФНС'>
    <format id='151' name='Налоговая декларация по НДС' shortName='НДС' fp:КНД='1151001' periods='100' ТипИнф='ОТЧЕТНОСТЬНП'>
      <variant id='1' fp:ВерсФорм='5.08' filename='NO_NDS' periodbegin='01.01.2024' props-set='nds' propertiesCollectionMode='Flash' />
    </format>
  </group>
</classification>";

        private const string FormatsProperties = @"<?xml version='1.0' encoding='utf-8'?>
<fp:formats xmlns:fp='formats-properties.xsd'>
  <fp:properties><fp:set name='fns'><fp:property name='year' path='/Файл/Документ/@ОтчетГод' format-name='ОтчетГод' /></fp:set></fp:properties>
  <fp:conversions><fp:set name='fns-conv' /></fp:conversions>
  <fp:bindings><fp:binding mask-param='id' mask-regexp='1\d{5}' properties-set='fns' conversions-set='fns-conv' /></fp:bindings>
  <fp:props><fp:set name='nds'><fp:item name='payer.xml' /><fp:item name='sums.xml' /></fp:set></fp:props>
</fp:formats>";

        /// <summary>
        /// Each variable selects an attribute at the node it matches, and each property matched at
        /// the root takes its value from the variable it names.
        /// </summary>
        private const string PayerRules = @"<rules>
  <variables>
    <variable name='inn' match='/Файл/Документ/СвНП/НПЮЛ' select='@ИННЮЛ' />
    <variable name='year' match='/Файл/Документ' select='@ОтчетГод' />
  </variables>
  <properties>
    <property name='INN' match='/'><var name='inn' /></property>
    <property name='AccountingYear' match='/'><var name='year' /></property>
  </properties>
</rules>";

        /// <summary>
        /// TaxSum applies the sum aggregate to the variable as a decimal and so yields one value.
        /// PaymentSum has no aggregate, and the test expects one value from it per matching payment
        /// line.
        /// </summary>
        private const string SumRules = @"<rules>
  <variables>
    <variable name='sum' match=""/Файл/Документ/СумУплНал[@КБК = '18210301000011000110']/*"" select='@СумНал' />
  </variables>
  <properties>
    <property name='TaxSum' match='/'><var name='sum' aggrFunc='sum' type='decimal' /></property>
    <property name='PaymentSum' match='/Файл/Документ/СумУплНал/*'><var name='sum' type='decimal' /></property>
  </properties>
</rules>";

        /// <summary>
        /// Two of the three payment lines carry the KBK that the sum rule filters on, and the line
        /// with the other KBK must not count. Traced: 1000.50 + 20 = 1020.50, and the line of 7 is
        /// left out.
        /// </summary>
        private const string Declaration = @"<?xml version='1.0' encoding='utf-8'?>
<Файл ИдФайл='NO_NDS_7701_7701_7701234567770101001_20240425_1' ВерсФорм='5.08'>
  <Документ КНД='1151001' Период='21' ОтчетГод='2024'>
    <СвНП><НПЮЛ НаимОрг='ООО Ромашка' ИННЮЛ='7701234567' КПП='770101001' /></СвНП>
    <СумУплНал КБК='18210301000011000110' СумНал='1000.50' />
    <СумУплНал КБК='18210101011011000110' СумНал='7' />
    <СумУплНал КБК='18210301000011000110' СумНал='20' />
  </Документ>
</Файл>";

        /// <summary>
        /// A new GUID for each test instance, so repeated or parallel runs never share rule files.
        /// </summary>
        private readonly string rulesFolder = Path.Combine(Path.GetTempPath(), "flash-rules-" + Guid.NewGuid());

        /// <summary>
        /// The file names must match the items of the nds props set, or the factory finds no rules
        /// to compile.
        /// </summary>
        public FlashPropertiesCollectorTests()
        {
            Directory.CreateDirectory(rulesFolder);
            File.WriteAllText(Path.Combine(rulesFolder, "payer.xml"), PayerRules);
            File.WriteAllText(Path.Combine(rulesFolder, "sums.xml"), SumRules);
        }

        /// <summary>
        /// The recursive delete removes the rule files together with the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(rulesFolder, true);

        [Fact]
        public void GetCollector_CompilesTheFormRulesAndCollectsDeclaration()
        {
            var snapshot = new ClassificationSnapshotBuilder(new SilentLog()).BuildFromServerBundleStreams(Utf8(Classification), Utf8(FormatsProperties));
            // The flash factory reads rule files by name through a provider rooted at the
            // temporary folder.
            var flashFactory = new FlashPropertiesCollectorFactory(new SimpleResourceProvider(rulesFolder), new SilentLog());
            // The settings turn preloading off, and the presentation type passed is InnerFuf.
            var collector = new PropertiesCollectorFactory(flashFactory, new Settings(), new SilentLog())
                .GetCollector(Nds, snapshot, PresentationType.InnerFuf);

            // ToList enumerates the pairs once, because the asserts below go over them several
            // times.
            var properties = collector.GetProperties(Utf8(Declaration)).ToList();

            Assert.Equal("7701234567", properties.Single(p => p.Key == "INN").Value);
            Assert.Equal("2024", properties.Single(p => p.Key == "AccountingYear").Value);
            // The sum keeps the two decimal places of 1000.50: 1000.50 + 20 gives 1020.50.
            Assert.Equal("1020.50", properties.Single(p => p.Key == "TaxSum").Value);
            // The PaymentSum values come in document order, and each keeps its line's own text, so
            // 20 is not padded with decimals.
            Assert.Equal(new[] {"1000.50", "20"}, properties.Where(p => p.Key == "PaymentSum").Select(p => p.Value));
        }

        /// <summary>
        /// Each call returns a new stream at position 0, so one stream is never read twice.
        /// </summary>
        private static Stream Utf8(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        private class Settings : IPropertiesCollectorSettings
        {
            public bool NeedBeforePreload => false;
        }
    }
}
