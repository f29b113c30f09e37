/*
 * Holds a named string value plus an optional error-source builder, with reserved names marking
 * end of input, errors and endings. Equality and the hash use name and value only. Match compares
 * names alone, so the EOF instance matches any token named "#eof#" whatever its value or source.
 */
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
	public class Token : IErrorSourceBuilder
	{
		private readonly IErrorSourceBuilder errorSourceBuilder;
		private const string eofName = "#eof#";
		private const string errorName = "#error#";
		private const string endingName = "#ending#";

		/// <summary>
		/// These are shared instances, while the Make methods return new objects, so compare
		/// scanned tokens with Match rather than by reference.
		/// </summary>
		public static Token EOF { get; } = new Token(eofName);
		public static Token Error { get; } = new Token(errorName);
		public static Token Ending { get; } = new Token(endingName);

		public Token(string name, string value = "", IErrorSourceBuilder errorSourceBuilder = null)
		{
			Name = name;
			Value = value;
			this.errorSourceBuilder = errorSourceBuilder;
		}

		public string Name { get; }
		public string Value { get; }

		public ErrorSource BuildErrorSource()
		{
			// A StringErrorSource with fixed text is passed to the Return helper as its fallback.
			return errorSourceBuilder.Return(b => b.BuildErrorSource(), new StringErrorSource("test"));
		}

		public static Token MakeErrorToken(string value)
		{
			return new Token(errorName, value);
		}

		public static Token MakeErrorToken(string value, IErrorSourceBuilder errorSourceBuilder)
		{
			return new Token(errorName, value, errorSourceBuilder);
		}

		public static Token MakeEndingToken(string value)
		{
			return new Token(endingName, value);
		}

		public static Token MakeEndingToken(string value, IErrorSourceBuilder errorSourceBuilder)
		{
			return new Token(endingName, value, errorSourceBuilder);
		}

		public static Token MakeEOFToken()
		{
			return new Token(eofName);
		}

		public static Token MakeEOFToken(IErrorSourceBuilder errorSourceBuilder)
		{
			return new Token(eofName, "", errorSourceBuilder);
		}

		public bool Match(Token token)
		{
			// Only names are compared; values and error sources are ignored.
			return token.Return(t => t.Name == Name, false);
		}

		public override string ToString()
		{
			return "Token[name=\"" + Name + "\", value=\"" + Value + "\"]";
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as Token);
		}

		/// <summary>
		/// Error sources take no part, so two tokens with the same name and value are equal even
		/// when they come from different lines.
		/// </summary>
		public bool Equals(Token other)
		{
			if(other == null)
				return false;
			if(ReferenceEquals(this, other))
				return true;
			return other.Name == Name
				   && other.Value == Value;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// unchecked lets the multiplication wrap instead of throwing; a null name or value
				// counts as 0.
				return ((Name == null ? 0 : Name.GetHashCode())*397) ^ (Value == null ? 0 : Value.GetHashCode());
			}
		}
	}
}
