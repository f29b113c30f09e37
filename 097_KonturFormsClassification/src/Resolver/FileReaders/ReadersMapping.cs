/*
 * Maps form-finder group names to the file reader types they need. GetAllPossibleReadersNames
 * unions the sets of each known group passed, skips unknown names, and falls back to a copy of the
 * "default" set when nothing matched. Example: ("stringstxt", "other") gives only
 * StringsTxtFileReader, and no arguments give the XML and Format3 text readers. The result is
 * always a new set, so callers may change it without touching the static table.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.FormsClassification.Resolver.FileReaders
{
    internal static class ReadersMapping
    {
        private static readonly Dictionary<string, HashSet<ReaderType>> readersGroupsDict =
            new Dictionary<string, HashSet<ReaderType>>
            {
                {
                    "default",
                    new HashSet<ReaderType>
                    {
                        ReaderType.XmlFileReader,
                        ReaderType.Format3TxtFileReader
                    }
                },
                {"stringstxt", new HashSet<ReaderType> {ReaderType.StringsTxtFileReader}}
            };

        internal static HashSet<ReaderType> GetAllPossibleReadersNames(params string[] formFindersGroups)
        {
            var readers = new HashSet<ReaderType>();
            foreach (var formFinderGroup in formFindersGroups)
            {
                if (readersGroupsDict.TryGetValue(formFinderGroup, out var readersSet))
                {
                    foreach (var reader in readersSet)
                    {
                        readers.Add(reader);
                    }
                }
            }

            return readers.Any()
                ? readers
                : new HashSet<ReaderType>(readersGroupsDict["default"]);
        }
    }
}
