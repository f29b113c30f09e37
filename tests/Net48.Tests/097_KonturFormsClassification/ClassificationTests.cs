/*
 * Loads the classification once from the test output's data folder into a shared snapshot, then
 * drives its resolver, title resolver, period helper, format properties and synonyms with small
 * declarations built in memory. Declaration writes a minimal XML file whose form code, format
 * version, period, year and correction number the tests vary, and the resolvers read those
 * attributes back to pick a variant or a title. The snapshot is built lazily on first use and
 * reused by every test except the builder test, which builds its own snapshot from an edited copy
 * of the classification. Build pairs whatever classification stream it is given with the shipped
 * formats-properties file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Resolver;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.KonturFormsClassification
{
    /// <summary>
    /// Runs the classification the way the program builds it: a snapshot from the shipped
    /// classification.xml and formats-properties.xml.
    /// </summary>
    public class ClassificationTests
    {
        /// <summary>
        /// Ids the snapshot reports for the format and its variants; the tests compare variants
        /// with Resolve(...).Id and GetVariants results, and pass NdsFormat and ProfitTax where a
        /// format id is expected.
        /// </summary>
        private const int NdsFormat = 115100;
        private const int Nds507 = 115101;
        private const int Nds508 = 115102;
        private const int ProfitTax = 110601;

        /// <summary>
        /// The data files are looked up next to the test assembly, so they must be copied to the
        /// output folder under data.
        /// </summary>
        private static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        /// <summary>
        /// Lazy builds the snapshot on first access, once per AppDomain, and its default
        /// thread-safe mode lets tests running in parallel share it; the classification stream is
        /// closed as soon as Build returns.
        /// </summary>
        private static readonly Lazy<IClassificationSnapshot> snapshot = new Lazy<IClassificationSnapshot>(() =>
        {
            using (var classification = File.OpenRead(Path.Combine(Data, "classification.xml")))
                return Build(classification);
        });

        // A snapshot of the given classification with the shipped formats-properties.xml.
        private static IClassificationSnapshot Build(Stream classification)
        {
            // The builder gets both streams open; formats-properties is disposed here, while the
            // classification stream stays the caller's to close.
            using (var formatsProperties = File.OpenRead(Path.Combine(Data, "formats-properties.xml")))
                return new ClassificationSnapshotBuilder(new SilentLog()).BuildFromServerBundleStreams(classification, formatsProperties);
        }

        private static IClassificationSnapshot Snapshot => snapshot.Value;

        /// <summary>
        /// Builds an in-memory declaration carrying only the attributes the resolvers read;
        /// correction defaults to "0", and the cumulative title test passes "2" and expects
        /// FormModifiers Corrections with CorrectionNumber 2.
        /// </summary>
        private static Stream Declaration(string knd, string version, string period, string year, string correction = "0")
        {
            var xml = $"<?xml version=\"1.0\" encoding=\"windows-1251\"?>\n" +
                      $"<Файл ИдФайл=\"NO_TEST_1\" ВерсПрог=\"1.0\" ВерсФорм=\"{version}\">" +
                      $"<Документ КНД=\"{knd}\" Период=\"{period}\" ОтчетГод=\"{year}\" НомКорр=\"{correction}\"><СвНП /></Документ></Файл>";
            // The bytes use code page 1251 to match the encoding named in the XML declaration, so
            // a reader that honours it gets the Cyrillic element and attribute names back intact.
            return new MemoryStream(Encoding.GetEncoding(1251).GetBytes(xml));
        }

        [Fact]
        public void Resolver_ClassifiesDeclarationByItsFormatVersion()
        {
            // Same form code with a different ВерсФорм, period and year: the test expects Nds508
            // for 5.08 and Nds507 for 5.07.
            using (var file = Declaration("1151001", "5.08", "21", "2024"))
                Assert.Equal(Nds508, Snapshot.Resolver.Resolve(file).Id);
            using (var file = Declaration("1151001", "5.07", "24", "2023"))
                Assert.Equal(Nds507, Snapshot.Resolver.Resolve(file).Id);
        }

        [Fact]
        public void Resolver_UnknownContent_Fails()
        {
            // A form code the classification does not contain makes Resolve throw
            // ResolveFailedException instead of returning some variant.
            using (var file = Declaration("9999999", "5.08", "21", "2024"))
                Assert.Throws<ResolveFailedException>(() => Snapshot.Resolver.Resolve(file));
        }

        [Fact]
        public void TitleResolver_PicksTheVariantInForceForThePeriod()
        {
            // With the same year and period the resolver test uses for each version, GetVariants
            // is expected to return only that version's variant id.
            Assert.Equal(new[] { Nds507 }, Snapshot.TitleResolver.GetVariants(NdsFormat, 2023, 24));
            Assert.Equal(new[] { Nds508 }, Snapshot.TitleResolver.GetVariants(NdsFormat, 2024, 21));
        }

        [Fact]
        public void TitleResolver_ReadsTitleOfCumulativeDeclaration()
        {
            using (var file = Declaration("1151006", "5.08", "31", "2024", "2"))
            {
                var title = Snapshot.TitleResolver.ResolveTitleInstance(file);

                Assert.Equal(PeriodsEnum.Quarter, title.Period);
                Assert.Equal(PeriodModifiersEnum.Cumulative, title.PeriodModifiers);
                Assert.Equal(2, title.PeriodNumber);
                Assert.Equal(2024, title.Year);
                Assert.Equal(FormModifiersEnum.Corrections, title.FormModifiers);
                Assert.Equal(2, title.CorrectionNumber);

                // BuildDatePeriod turns the title into dates: a cumulative second quarter of 2024
                // runs from the start of the year, 1 January, to the end of the second quarter, 30
                // June.
                var period = Snapshot.PeriodCodesHelper.BuildDatePeriod(title);
                Assert.Equal(new DateTime(2024, 1, 1), period.Begin);
                Assert.Equal(new DateTime(2024, 6, 30), period.End);
            }
        }

        [Fact]
        public void TitleResolver_UnreadableYear_Fails()
        {
            // A non-numeric ОтчетГод makes ResolveTitleInstance throw TitleResolveException
            // instead of producing a title.
            using (var file = Declaration("1151006", "5.08", "34", "20X4"))
                Assert.Throws<Kontur.FormsClassification.Core.Exceptions.TitleResolveException>(() => Snapshot.TitleResolver.ResolveTitleInstance(file));
        }

        [Fact]
        public void TitleResolver_NormalizesCumulativeQuarters()
        {
            // The first cumulative quarter is just the first quarter; the fourth one is the year.
            var first = Snapshot.TitleResolver.NormalizeTitleInstance(ProfitTax,
                new TitleInstance { Period = PeriodsEnum.Quarter, PeriodModifiers = PeriodModifiersEnum.Cumulative, PeriodNumber = 1, Year = 2024 });
            Assert.Equal(PeriodsEnum.Quarter, first.Period);
            Assert.Equal(PeriodModifiersEnum.NullPeriodModifier, first.PeriodModifiers);
            Assert.Equal(1, first.PeriodNumber);

            var fourth = Snapshot.TitleResolver.NormalizeTitleInstance(ProfitTax,
                new TitleInstance { Period = PeriodsEnum.Quarter, PeriodModifiers = PeriodModifiersEnum.Cumulative, PeriodNumber = 4, Year = 2024 });
            // The fourth cumulative quarter becomes Period Year with PeriodNumber 0, and the
            // period string of that title maps to the property code "34" for ProfitTax in
            // formats-properties.
            Assert.Equal(PeriodsEnum.Year, fourth.Period);
            Assert.Equal(0, fourth.PeriodNumber);
            Assert.Equal("34", Snapshot.FormatProperties.GetValueForPropertyCode(ProfitTax, PropertyEnum.Period, fourth.ToPeriodString()));
        }

        [Fact]
        public void TitleResolver_KeepsLiquidationOnCumulativeForm()
        {
            // The description allows Quarter and Year periods together with both the Cumulative
            // and LastPeriodForLikvidation modifiers.
            var description = new TitleDescription
            {
                Period = PeriodsEnum.Quarter | PeriodsEnum.Year,
                PeriodModifiers = PeriodModifiersEnum.Cumulative | PeriodModifiersEnum.LastPeriodForLikvidation
            };
            var normalized = Snapshot.PeriodCodesHelper.NormalizeTitleInstance(
                new TitleInstance { Period = PeriodsEnum.Year, PeriodModifiers = PeriodModifiersEnum.LastPeriodForLikvidation, Year = 2024 }, description);

            // Only the LastPeriodForLikvidation bit is checked, so the test passes whether or not
            // normalisation adds Cumulative alongside it.
            Assert.Equal(PeriodModifiersEnum.LastPeriodForLikvidation, normalized.PeriodModifiers & PeriodModifiersEnum.LastPeriodForLikvidation);
        }

        [Fact]
        public void Builder_VariantOutsideAFormat_IsSkipped()
        {
            var classification = XDocument.Load(Path.Combine(Data, "classification.xml"));
            // A variant element added directly under the root belongs to no format; the rebuilt
            // snapshot must still resolve the same declaration to Nds508.
            classification.Root.Add(new XElement("variant", new XAttribute("id", "9")));
            var built = Build(new MemoryStream(Encoding.UTF8.GetBytes(classification.ToString())));

            using (var file = Declaration("1151001", "5.08", "21", "2024"))
                Assert.Equal(Nds508, built.Resolver.Resolve(file).Id);
        }

        [Fact]
        public void FormatsSynonyms_MergeVariantNamesIntoFormat()
        {
            // The format's synonyms are expected to include version-specific names such as "НДС
            // (5.07)" taken from its variants, and GetFormSynonyms, looked up by a variant id,
            // gives the same short name.
            var format = Snapshot.FormatsSynonyms.GetFormatSynonyms(NdsFormat);

            Assert.Equal("НДС", format.ShortName);
            Assert.Equal("1151001", format.Code);
            Assert.Contains("Декларация по НДС", format.Synonyms);
            Assert.Contains("НДС 2019", format.Synonyms);
            Assert.Contains("НДС (5.07)", format.Synonyms);
            Assert.Equal("НДС", Snapshot.FormatsSynonyms.GetFormSynonyms(Nds508).ShortName);
        }
    }
}
