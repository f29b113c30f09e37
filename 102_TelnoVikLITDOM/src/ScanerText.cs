/*
 * Splits a line-based text stream into tokens. Each non-empty line is matched by a regex with
 * "name" and "value" groups, and each capture of "value" becomes one token carrying the line's
 * name. The match and a capture index persist between NextToken calls, so a line with several
 * values is returned over several calls before the next line is read. Delimiter lines give ending
 * tokens, unmatched lines give error tokens, and malformed line ends become error tokens.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TelnoVik.LIT.DOM
{
	public class ScanerText : IScaner
	{
		private readonly Regex regex;
		private readonly string[] delimiters;
		private readonly TextReader reader;

		private Match match;
		/// <summary>
		/// Index of the next "value" capture of the current match to return.
		/// </summary>
		private int values;

		/// <summary>
		/// Counts every line read, empty ones included, so error sources point at the physical
		/// line.
		/// </summary>
		private int lineCount;

		public ScanerText(Regex regex, string[] delimiters, TextReader reader)
		{
			this.regex = regex;
			this.delimiters = delimiters;
			this.reader = reader;
			lineCount = 0;
		}

		public Token NextToken()
		{
			// A new line is read when nothing is matched yet or every capture of the current line
			// has been returned.
			if(match == null || values >= match.Groups["value"].Captures.Count)
			{
				string line;
				try
				{
					while(true)
					{
						line = ReadLine(reader);
						if(line == null)
							break;
						++lineCount;
						// Empty lines are skipped but still counted.
						if(line == "")
							continue;

						break;
					}
				}
				catch(BadEndOfLineException ex)
				{
					return Token.MakeErrorToken(ex.ReadLine, new FileLineErrorSourceBuilder(lineCount));
				}
				catch(BadEndOfFileException ex)
				{
					return Token.MakeErrorToken(ex.Message, new StringErrorSourceBuilder("В конце файла отсутствует символ переноса строки"));
				}

				if(null == line)
				{
					return Token.MakeEOFToken(new FileLineErrorSourceBuilder(lineCount));
				}

				foreach(var delimiter in delimiters)
				{
					if(delimiter == line)
					{
						return Token.MakeEndingToken(line, new FileLineErrorSourceBuilder(lineCount));
					}
				}

				match = regex.Match(line);
				if(!match.Success)
				{
					// Cleared so the next call reads a fresh line instead of reusing the failed
					// match.
					match = null;
					return Token.MakeErrorToken(line, new FileLineErrorSourceBuilder(lineCount));
				}

				values = 0;
			}

			// A line that matches with no "value" capture, possible with the NDFL pattern's "*"
			// (e.g. "A:"), still yields one token with an empty value.
			var value = "";
			if(values < match.Groups["value"].Captures.Count)
				value = match.Groups["value"].Captures[values++].Value;

			return new Token(match.Groups["name"].Value, value, new FileLineErrorSourceBuilder(lineCount));
		}

		public static ScanerText makeScaner(string scanerName, TextReader reader)
		{
			switch(scanerName)
			{
				// PF lines look like "\"name\",value" and have no delimiters. NDFL lines give one
				// token per ";"-separated value, so "A:1;2" yields A=1 and then A=2. AllForms
				// lines keep everything after the colon as one value.
				case "TelnoVik.LIT.DOM.ScanerPF":
					return new ScanerText(new Regex("\"(?<name>\\w+)\",(?<value>.+)"), new string[]
					{
					}, reader);
				case "TelnoVik.LIT.DOM.ScanerNDFL":
					return new ScanerText(new Regex(@"(?<name>\w+):(?:(?<value>[^;]+);?)*"), new string[]
					{
						"@@@",
						"==="
					}, reader);
				case "TelnoVik.LIT.DOM.ScanerAllForms":
					return new ScanerText(new Regex("(?<name>\\w+):(?<value>.*)"), new string[]
					{
						"###",
						"@@@",
						"==="
					}, reader);
				default:
					// An unknown scanner name gives null, not an exception.
					return null;
			}
		}

		/// <summary>
		/// Accepts only LF or CRLF as line ends; a lone CR throws. Returns null only at end of
		/// input; an empty line yields an empty string.
		/// </summary>
		private string ReadLine(TextReader reader)
		{
			var result = new StringBuilder();
			while(true)
			{
				var ch = reader.Read();
				// If input ends with characters pending, the last line is returned without a
				// terminator.
				if(-1 == ch && result.Length == 0)
					return null;
				if(-1 == ch || 0x0A == ch)
					break;
				if(0x0D == ch)
				{
					// The character after a CR is consumed even when it is not LF, before the
					// exception is thrown.
					if(0x0A == reader.Read())
						break;
					throw new BadEndOfLineException(result.ToString());
				}

				result.Append((char)ch);

				// This runs after each appended character, so as soon as the line so far reads
				// "===", the next two characters must be CR then LF. Those two characters are
				// consumed there, not by this loop.
				CheckEofDelimeter(result.ToString(), reader);
			}

			return result.ToString();
		}

		/// <summary>
		/// Throws BadEndOfFileException carrying the line unless "===" is followed by exactly CR
		/// and then LF; a lone LF also throws.
		/// </summary>
		private static void CheckEofDelimeter(string line, TextReader reader)
		{
			if(line == "===")
			{
				var ch = reader.Read();
				if(0x0D != ch)
					throw new BadEndOfFileException(line);
				ch = reader.Read();
				if(0x0A != ch)
					throw new BadEndOfFileException(line);
			}
		}
	}
}
