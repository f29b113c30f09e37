/*
 * Checks that a blank line among "name:value" lines does not end the scanner's reading, so the
 * token after it is still returned.
 */
using System.IO;
using TelnoVik.LIT.DOM;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// Report text read by the "name:value" scanner that AnotherForm uses.
    /// </summary>
    public class ScanerTextTests
    {
        [Fact]
        public void EmptyLine_IsSkippedAndTheLinesAfterItAreRead()
        {
            var scaner = ScanerText.makeScaner("TelnoVik.LIT.DOM.ScanerAllForms", new StringReader("A:1\r\n\r\nB:2\r\n===\r\n"));

            Assert.Equal("1", scaner.NextToken().Value);
            // This token follows the blank line; expecting name B means the blank line gave no
            // token.
            var token = scaner.NextToken();
            Assert.Equal("B", token.Name);
            Assert.Equal("2", token.Value);
        }
    }
}
