/*
 * Checks that TokensTable.ResolveAmbiguity opens the ambiguous Раздел node and also resolves the
 * ambiguous Строка nested in it, using a TokenBuffer that already holds the deciding token. It
 * checks this in one call, and again after Раздел has been closed. ListScaner feeds a fixed queue
 * of tokens, BufferTokens drains it into the buffer up front, and SectionCalculator supplies the
 * IsSection formula the schema names.
 */
using System.Collections.Generic;
using TelnoVik.LIT.DOM;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// A section opened by its ambiguity formula holds a row that is itself ambiguous; both depend
    /// on a token that is already buffered.
    /// </summary>
    public class TokensTableTests
    {
        /// <summary>
        /// Both ambiguous io elements name the same formula and depend on ВидФайла, and the Строка
        /// node sits inside Раздел, which makes Строка the nested case these tests check.
        /// </summary>
        private const string SchemaXml =
            "<schema>" +
            "  <node name='Заголовок'><io lexeme='ВидФайла'/></node>" +
            "  <node name='Раздел'>" +
            "    <io lexeme='Раздел'><ambiguity formula='IsSection'><depends value='ВидФайла'/></ambiguity></io>" +
            "    <node name='Строка'>" +
            "      <io lexeme='Строка'><ambiguity formula='IsSection'><depends value='ВидФайла'/></ambiguity></io>" +
            "    </node>" +
            "  </node>" +
            "</schema>";

        public class SectionCalculator : Calculator
        {
            public bool IsSection()
            {
                // True only when the buffered ВидФайла token carries "1", which is what
                // BufferTokens supplies, so both formulas hold.
                return tokenBuffer.GetTokenValue("ВидФайла") == "1";
            }
        }

        private class ListScaner : IScaner
        {
            private readonly Queue<Token> tokens;

            public ListScaner(params Token[] tokens)
            {
                this.tokens = new Queue<Token>(tokens);
            }

            public Token NextToken()
            {
                // Once the queue is empty, every further call returns Token.EOF instead of
                // throwing.
                return tokens.Count > 0 ? tokens.Dequeue() : Token.EOF;
            }
        }

        private static TokenBuffer BufferTokens()
        {
            var buffer = new TokenBuffer(new ListScaner(new Token("ВидФайла", "1"), new Token("Строка", "x")));
            // Two reads move both queued tokens into the buffer before any formula asks for
            // ВидФайла.
            buffer.InsertNextToken();
            buffer.InsertNextToken();
            return buffer;
        }

        [Fact]
        public void OpeningAmbiguity_ResolvesNestedAmbiguityInTheSameCall()
        {
            var tokensTable = new TokensTable(Category.Syntax);
            tokensTable.AddTokens(DomCheckTests.LoadSchema(SchemaXml).RootNode);

            tokensTable.ResolveAmbiguity(BufferTokens(), null, new SectionCalculator());

            Assert.NotNull(tokensTable.FindTreeNode(new Token("Строка")));
        }

        [Fact]
        public void ClosedAmbiguity_OpensAgainWithItsNestedAmbiguity()
        {
            var schema = DomCheckTests.LoadSchema(SchemaXml);
            var tokensTable = new TokensTable(Category.Syntax);
            tokensTable.AddTokens(schema.RootNode);
            var buffer = BufferTokens();
            tokensTable.ResolveAmbiguity(buffer, null, new SectionCalculator());

            // The second ResolveAmbiguity reuses the same buffer, so ВидФайла is still there when
            // Раздел and its Строка must open again.
            tokensTable.CloseIfAmbiguityWasOpened(schema.FindNode("Раздел"));
            tokensTable.ResolveAmbiguity(buffer, null, new SectionCalculator());

            Assert.Equal("Строка", tokensTable.FindTreeNode(new Token("Строка")).GetAttribute("name"));
        }
    }
}
