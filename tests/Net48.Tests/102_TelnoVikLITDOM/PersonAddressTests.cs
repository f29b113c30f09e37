/*
 * Checks that the `ФизЛицо` type reports a missing Russian address. A person whose status and
 * citizenship the test name calls a resident citizen, but who has only the foreign address, must
 * get exactly one error, naming that address.
 */
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// The ФизЛицо type of 2-НДФЛ checks which of the two addresses a person has filled in.
    /// </summary>
    public class PersonAddressTests
    {
        /// <summary>
        /// Both address nodes are optional in the schema, so the error has to come from the
        /// `ФизЛицо` type on the root.
        /// </summary>
        private const string SchemaXml =
            "<schema xmlns='http://www.kontur-extern.ru/schema/dom/data'>" +
            "  <node lexeme='ФизЛицо' name='ФизЛицо' type='ФизЛицо' category='syntax' errorSourceType='TelnoVik.LIT.DOM.FormRequisitesErrorSource'>" +
            "    <node lexeme='Статус' name='Статус' category='syntax'/>" +
            "    <node lexeme='Гражданство' name='Гражданство' category='syntax'/>" +
            "    <node lexeme='АдрРФ' name='Адрес в РФ' optional='true' category='syntax'>" +
            "      <node lexeme='Индекс' name='Индекс' category='syntax'/>" +
            "    </node>" +
            "    <node lexeme='АдрИно' name='Адрес в стране проживания' optional='true' category='syntax'>" +
            "      <node lexeme='АдрТекст' name='Адрес' category='syntax'/>" +
            "    </node>" +
            "  </node>" +
            "</schema>";

        [Fact]
        public void ResidentCitizenWithForeignAddressOnly_GetsTheRussianAddressError()
        {
            var tree = DomCheckTests.LoadTree(SchemaXml, "<ФизЛицо><Статус value='1'/><Гражданство value='643'/><АдрИно><АдрТекст value='Minsk'/></АдрИно></ФизЛицо>");

            var log = DomCheckTests.CheckSyntax(tree);

            // Exactly one error, and it names the Russian address by its schema name.
            var error = Assert.Single(log);
            Assert.Contains("Адрес в РФ", error.Description);
        }
    }
}
