/*
 * Queues tokens pulled one at a time from a scanner. A parser can then look at the head, drop it,
 * and look up the value of any token still buffered by name.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
	public class TokenBuffer : ITokenList
	{
		private readonly Queue<Token> bufferedTokens = new Queue<Token>();
		private readonly IScaner scaner;

		public TokenBuffer(IScaner scaner)
		{
			this.scaner = scaner;
		}

		public bool Empty => bufferedTokens.Count == 0;

		public bool InsertNextToken()
		{
			var token = scaner.NextToken();
			bufferedTokens.Enqueue(token);

			// Returns false once the scanner yields an EOF-named token, which is still queued.
			return !Token.EOF.Match(token);
		}

		/// <summary>
		/// Takes the oldest buffered token with that name.
		/// </summary>
		public string GetTokenValue(string tokenName)
		{
			return bufferedTokens
				.FirstOrDefault(t => t.Name == tokenName)
				.Return(t => t.Value);
		}

		public Token GetHeadToken()
		{
			return (Empty) ? null : bufferedTokens.Peek();
		}

		public void RemoveHeadToken()
		{
			// Dequeue throws on an empty queue, so check Empty or GetHeadToken first.
			bufferedTokens.Dequeue();
		}
	}
}
