using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;

namespace AntlrParser {
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.12.0")]
[System.CLSCompliant(false)]
public interface IPathGrammarVisitor<Result> : Antlr4.Runtime.Tree.IParseTreeVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.path"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPath([NotNull] PathGrammarParser.PathContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.token"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitToken([NotNull] PathGrammarParser.TokenContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.star"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStar([NotNull] PathGrammarParser.StarContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.multipleElement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMultipleElement([NotNull] PathGrammarParser.MultipleElementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.root"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRoot([NotNull] PathGrammarParser.RootContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.element"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitElement([NotNull] PathGrammarParser.ElementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.attrName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAttrName([NotNull] PathGrammarParser.AttrNameContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.elName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitElName([NotNull] PathGrammarParser.ElNameContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.endToken"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitEndToken([NotNull] PathGrammarParser.EndTokenContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.attribute"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAttribute([NotNull] PathGrammarParser.AttributeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.innerText"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInnerText([NotNull] PathGrammarParser.InnerTextContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.index"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIndex([NotNull] PathGrammarParser.IndexContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.simplePath"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSimplePath([NotNull] PathGrammarParser.SimplePathContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.operand"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOperand([NotNull] PathGrammarParser.OperandContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.var"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitVar([NotNull] PathGrammarParser.VarContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.filter"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFilter([NotNull] PathGrammarParser.FilterContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.collation"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCollation([NotNull] PathGrammarParser.CollationContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.orExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOrExpression([NotNull] PathGrammarParser.OrExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.andExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAndExpression([NotNull] PathGrammarParser.AndExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.bracket"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBracket([NotNull] PathGrammarParser.BracketContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="PathGrammarParser.comparison"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitComparison([NotNull] PathGrammarParser.ComparisonContext context);
}
} // namespace AntlrParser
