/*
 * Returns up to the first 256 lines of a text stream as a list, in file order, with each line cut
 * to at most 256 characters.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Kontur.FormsClassification.Resolver.FileReaders
{
	internal class StringsTxtFileReader : BaseFileReader<IList<string>>
	{
		private const int maxStringLength = 256;

		public StringsTxtFileReader(Stream stream, Encoding encoding, IClassification classification) : base(stream, encoding, classification)
		{
		}

		public override IList<string> ReadAllProperties()
		{
			List<string> lines = new List<string>();

			StreamReader.BaseStream.Seek(0, SeekOrigin.Begin);
			var count = 0;
			while (!StreamReader.EndOfStream && count++ < ReadInstanceCount)
			{
				var value = StreamReader.ReadLine();
				// A 300-character line becomes its first 256 characters, and shorter lines are
				// kept whole.
				if (value?.Length > maxStringLength)
				{
					value = value.Substring(0, maxStringLength);
				}

				// Empty lines are kept as empty strings, so list positions match line positions.
				lines.Add(value);
			}

			return lines;
		}

		public override ReaderType ReaderType { get; } = ReaderType.StringsTxtFileReader;
	}
}
