using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors;
using Xunit;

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

        private static IFileProperties Properties(PossibleDCType type, string name = "1") => new FileProperties(name + ".xml", "форма", type, false);
    }
}
