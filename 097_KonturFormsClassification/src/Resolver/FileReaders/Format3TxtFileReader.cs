/*
 * Collects 'name:value' pairs from the start of a text stream and keeps only names that the
 * classification lists among its format properties.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Kontur.FormsClassification.Resolver.FileReaders
{
	internal class Format3TxtFileReader : BaseFileReader<Dictionary<string, string>>
	{
		private readonly Dictionary<string, string> fileProperties = new Dictionary<string, string>();

		public Format3TxtFileReader(Stream stream, Encoding encoding, IClassification classification) : base(stream, encoding, classification)
		{
		}

		public override Dictionary<string, string> ReadAllProperties()
		{
			//перемещаемся в начало, так как могли проверять новый формат файла (из FindRusEncoding)
			StreamReader.BaseStream.Seek(0, SeekOrigin.Begin);
			var count = 0;
			// Reads at most ReadInstanceCount (256) lines. Lines without a colon are counted too.
			while (!StreamReader.EndOfStream && count++ < ReadInstanceCount)
			{
				// Splits only at the first colon, so 'version:1:2' gives name 'version' and value
				// '1:2'. Neither part is trimmed.
				var values = (StreamReader.ReadLine() ?? "").Split(new[] { ':' }, 2);
				if (values.Length < 2)
					continue;
				AddProperty(values[0], values[1]);
			}

			return fileProperties;
		}

		public override ReaderType ReaderType { get; } = ReaderType.Format3TxtFileReader;

		private void AddProperty(string name, string value)
		{
			// When a name repeats, the first value read is kept and later ones are ignored.
			if (classification.AllClassificationFormatProperties.ContainsKey(name) && !fileProperties.ContainsKey(name))
				fileProperties[name] = value;
		}
	}
}
