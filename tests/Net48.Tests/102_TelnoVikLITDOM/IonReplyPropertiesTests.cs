using System.Text;
using TelnoVik.LIT.DOM;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// A tax service's reply to an ION request is classed by its file name and content.
    /// </summary>
    public class IonReplyPropertiesTests
    {
        [Fact]
        public void PlainTextReply_IsTxt()
        {
            var reply = new IONReplyProperties(Encoding.UTF8.GetBytes("Справка о состоянии расчетов"), "iu_sp_7701.txt");

            Assert.Equal(Format.Txt, reply.Format);
        }
    }
}
