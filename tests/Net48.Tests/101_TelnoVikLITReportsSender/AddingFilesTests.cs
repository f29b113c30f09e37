using System.IO;
using System.Linq;
using System.Text;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors;
using Tests.KELiteCore;
using Xunit;
using CoreFile = TelnoVik.LIT.Core.File;

namespace Tests.ReportsSender
{
    /// <summary>Report files added to the main window: the panel of their docflows chosen after they are added.</summary>
    public class AddingFilesTests
    {
        [Fact]
        public void AddedFilesOfOneKindChooseThePanelOfItsDocflows()
        {
            var detector = new LeftPanelDCTypeDetector();

            Assert.Equal(DCType.Fns, detector.TryDetect(new[] {Properties(PossibleDCType.Fns2016Report), Properties(PossibleDCType.Fns2016Report, "2")}));
            Assert.Equal(DCType.Stat, detector.TryDetect(new[] {Properties(PossibleDCType.Stat), new FileProperties("warrant.xml", "Доверенность", PossibleDCType.Warrant, true)}));
            Assert.Equal(DCType.Fns534Submission, detector.TryDetect(new[] {Properties(PossibleDCType.Fns2017Submission)}));
            Assert.Null(detector.TryDetect(new[] {Properties(PossibleDCType.Stat), Properties(PossibleDCType.Sfr, "2")}));
            Assert.Null(detector.TryDetect(new[] {Properties(PossibleDCType.Unknown), Properties(PossibleDCType.Unable, "2")}));
        }

        [Fact]
        public void APensionFundBunchIsTakenForAFundReportAndAFileOfNoFormatForNone()
        {
            using (var core = new TemporaryCore())
            {
                var folder = Path.GetDirectoryName(core.DatabaseFile);
                var bunch = Path.Combine(folder, "rsv1.xml");
                File.WriteAllBytes(bunch, Encoding.GetEncoding(1251).GetBytes(
                    "<?xml version=\"1.0\" encoding=\"windows-1251\"?><ФайлПФР><ИмяФайла>PFR-700-Y-2014-ORG-087-101-000001-DCK-00001-DPT-000000-DCK-00000.XML</ИмяФайла>" +
                    "<ПачкаВходящихДокументов><ВХОДЯЩАЯ_ОПИСЬ><СоставительПачки><НалоговыйНомер><ИНН>7701234567</ИНН><КПП>770101001</КПП></НалоговыйНомер>" +
                    "<НаименованиеОрганизации>ООО Ромашка</НаименованиеОрганизации><РегистрационныйНомер>087-101-000001</РегистрационныйНомер></СоставительПачки>" +
                    "<НомерПачки><Основной>00001</Основной></НомерПачки><СоставДокументов><Количество>1</Количество><НаличиеДокументов>" +
                    "<ТипДокумента>РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ_2014</ТипДокумента><Количество>1</Количество>" +
                    "</НаличиеДокументов></СоставДокументов><ОтчетныйПериод><Квартал>2</Квартал><Год>2014</Год></ОтчетныйПериод></ВХОДЯЩАЯ_ОПИСЬ></ПачкаВходящихДокументов></ФайлПФР>"));
                var text = Path.Combine(folder, "note.txt");
                File.WriteAllText(text, "не отчет");

                var found = core.Container.Get<IFilesAnalyzer>().Analyze(new[] {new CoreFile(bunch), new CoreFile(text)}).Values.ToList();

                Assert.Equal(new[] {PossibleDCType.PfrReport, PossibleDCType.Unable}, found.Select(properties => properties.PossibleDCType).ToArray());
                Assert.Equal("РСВ-1", found[0].FormName);
            }
        }

        private static IFileProperties Properties(PossibleDCType type, string name = "1") => new FileProperties(name + ".xml", "форма", type, false);
    }
}
