/*
 * `Check` builds an element named by the type, with the `ft` prefix bound to a test namespace. It
 * looks the type up in `CheckUpTypesCollection.Instance` and passes a value only when every check
 * result succeeded.
 */
using System.Linq;
using System.Xml;
using TelnoVik.LIT.DOM.FastChecker;
using TelnoVik.LIT.DOM.Types.System;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// ИдФайл and ИдДок values checked by the fast checker's types ft:I1 and ft:I2.
    /// </summary>
    public class IdTypesTests
    {
        private static bool Check(string typeName, string value)
        {
            var document = new XmlDocument();
            document.LoadXml("<" + typeName + " xmlns:ft='urn:test'/>");
            var type = CheckUpTypesCollection.Instance.GetItem(new TypeDescription(document.DocumentElement));
            // `All` on no results is true.
            return type.Check(value).All(result => result.Succeeded);
        }

        [Fact]
        public void IdFile_WithoutDateTimePart_IsRejected()
        {
            // The same prefix passes with a 14-digit tail and fails without it.
            Assert.True(Check("ft:I1", "7701234567**770101001" + "20240325101500"));
            Assert.False(Check("ft:I1", "7701234567**770101001"));
        }

        [Fact]
        public void IdDoc_WithoutDocumentNumber_IsRejected()
        {
            // The same prefix passes with a 4-digit part and an 8-digit number added, and fails
            // without them.
            Assert.True(Check("ft:I2", "7701234567**770101001" + "0001" + "00000012"));
            Assert.False(Check("ft:I2", "7701234567**770101001"));
        }
    }
}
