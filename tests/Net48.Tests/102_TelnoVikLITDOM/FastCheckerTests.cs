using System.IO;
using System.Text;
using System.Xml;
using TelnoVik.LIT.DOM.FastChecker;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// A report in the "code:value" lines of the fast check is checked against its format found by
    /// КНД and ВерФОтч, and its properties are collected from the requisites read.
    /// </summary>
    public class FastCheckerTests
    {
        private class OneFormat : IFormatDescriptionLoader
        {
            public FormatDescription LoadFormat(string кнд, string версия)
            {
                var document = new XmlDocument();
                document.LoadXml("<формат xmlns='http://www.kontur-extern.ru/schema/форматы/реквизиты_налоговой_отчётности_3.0'" +
                                 " code='1151001' version='5.04' legacyCode='NDS'><definition/></формат>");
                return new FormatDescription(document.DocumentElement);
            }
        }

        [Fact]
        public void RequisiteRepeatedInTheReport_StillGivesTheProperties()
        {
            var content = "КНД:1151001\r\nВерФОтч:5.04\r\nКППОП:770101001\r\nКППОП:770201001\r\nДокПредст:220\r\n";

            var result = new FastChecker(new OneFormat()).Check(new MemoryStream(Encoding.GetEncoding(866).GetBytes(content)));

            Assert.True(result.IsApplicable);
            Assert.Equal("1151001", result.Properties["KND"]);
            Assert.Equal("770201001", result.Properties["CollectedKpp"]);
        }
    }
}
