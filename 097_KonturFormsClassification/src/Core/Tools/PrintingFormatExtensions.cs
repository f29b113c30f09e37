/*
 * Builds the print options of a form from its string properties. Technologies come from the
 * comma-separated printTechnology property and are used only when the printers property contains
 * the substring fsp. For each technology T, the properties T:formats, T:options, T:sizeLimitMb and
 * T:templatePath are read. GetPrintOptions makes one PrintOption for each combination of
 * technology, option set and format, so a technology with no formats contributes nothing. The
 * options string is first expanded into every combination of its optional and mandatory items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.Core.Printing;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Tools;

namespace Kontur.FormsClassification.Core.Tools
{
    public static class PrintingFormatExtensions
    {
        private static string[] GetPrintTechnologies([NotNull] this Form form)
        {
            var printers = form.Properties["printers"];
            // This is a substring test, so any printers value that contains fsp passes.
            if (string.IsNullOrEmpty(printers) || !printers.Contains("fsp"))
                return Array.Empty<string>();

            if (string.IsNullOrEmpty(form.Properties["printTechnology"]))
                return Array.Empty<string>();

            // Example: " a, b,,c" gives a, b and c; empty entries are dropped and surrounding
            // spaces trimmed.
            return form.Properties["printTechnology"]
                .Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.Trim(' '))
                .ToArray();
        }

        private static string[] GetPrintTechnologyFormats([NotNull] this Form form, string printTechnology)
        {
            // Each technology has its own prefixed property, so technology T reads T:formats.
            var propertyName = printTechnology + ":formats";
            if (!string.IsNullOrEmpty(form.Properties[propertyName]))
            {
                return form.Properties[propertyName]
                    .Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
                    .Select(f => f.Trim(' '))
                    .ToArray();
            }
            return Array.Empty<string>();
        }

        private static int? GetPrintTechnologySizeLimit([NotNull] this Form form, string printTechnology)
        {
            var propertyName = printTechnology + ":sizeLimitMb";
            // A missing value, or one that is not an integer after trimming spaces, gives null
            // instead of an error.
            if (string.IsNullOrEmpty(form.Properties[propertyName]) || !int.TryParse(form.Properties[propertyName].Trim(' '), out var limit))
                return null;
            return limit;
        }

        private static string[][] GetPrintTechnologyOptions([NotNull] this Form form, string printTechnology)
        {
            var propertyName = printTechnology + ":options";
            if (string.IsNullOrEmpty(form.Properties[propertyName]))
            {
                // A missing options property yields one empty option set, so the technology still
                // produces one option per format instead of none.
                return new string[][]{ Array.Empty<string>() };
            }
            return ParsePrintOptions(form.Properties[propertyName]);
        }

        private static string GetTemplatePath([NotNull] this Form form, string printTechnology)
        {
            int id = form.Id;
            var propertyName = printTechnology + ":templatePath";
            
            // Placeholders {gfv} in the template path are then replaced with the form's Id.
            form.Properties.TryGetValue(propertyName, out var templatePath);

            templatePath = MaskReplacer.ReplaceGfv(templatePath, id);
            return templatePath;
        }

        private static string[][] ParsePrintOptions(string options)
        {
            // Cartesian product of the choice arrays, starting from one empty sequence. Example:
            // choices [a, ''] and [b] give (a, b) and ('', b).
            IEnumerable<IEnumerable<string>> Cartesian(IEnumerable<string[]> arrays)
            {
                return arrays.Aggregate(
                    (IEnumerable<IEnumerable<string>>) new[] {Enumerable.Empty<string>()},
                    (accumulator, sequence) => accumulator.SelectMany(_ => sequence, (accseq, item) => accseq.Concat(new[] {item})));
            }

            // Each '|'-separated item becomes its choices. The item '' means only an empty string,
            // a trailing ! makes the item mandatory, and any other item may be present or absent.
            IEnumerable<string[]> GetChoices(string s)
            {
                foreach (var str in s.Split(new []{'|'}, StringSplitOptions.RemoveEmptyEntries))
                {
                    var trimmed = str.Trim(' ');
                    if (trimmed == "''")
                        yield return new[] {string.Empty};
                    else if (trimmed.EndsWith("!"))
                        yield return new[] {trimmed.TrimEnd('!')};
                    else
                        yield return new[] {trimmed, string.Empty};
                }
            }

            IEnumerable<IEnumerable<string>> GetPermutations(string opts)
            {
                // Commas separate independent groups. Each group is expanded on its own and the
                // results are appended, not combined. Example: group a|b gives [a, b], [a], [b]
                // and [].
                foreach (var s in opts.Split(new []{','}, StringSplitOptions.RemoveEmptyEntries))
                {
                    var choices = GetChoices(s);
                    var combinations = Cartesian(choices).Select(v => v.ToArray());

                    foreach (var option in combinations)
                    {
                        // A combination of only empty strings becomes an empty option set;
                        // otherwise its empty entries are filtered out. Example: group a|b! gives
                        // [a, b] and [b].
                        if (option.All(string.IsNullOrEmpty))
                        {
                            yield return Enumerable.Empty<string>();
                        }
                        else
                        {
                            yield return option.Where(v => !string.IsNullOrEmpty(v));
                        }
                    }
                }
            }

            return GetPermutations(options).Distinct().Select(x => x.ToArray()).ToArray();
        }

        [NotNull]
        public static PrintOption[] GetPrintOptions([NotNull] this Form form)
        {
            // Order is technology, then option set, then format. A technology with two option sets
            // and three formats yields six PrintOptions, and size limit and template path are read
            // again for each one.
            return GetPrintTechnologies(form)
                .SelectMany(
                    printTechnology => GetPrintTechnologyOptions(form, printTechnology),
                    (printTechnology, options) => new {printTechnology, options})
                .SelectMany(a => GetPrintTechnologyFormats(form, a.printTechnology),
                (a, format) => new PrintOption
                {
                    Format = format,
                    Options = a.options,
                    PrintTechnology = a.printTechnology,
                    SizeLimitMb = GetPrintTechnologySizeLimit(form, a.printTechnology),
                    TemplatePath = GetTemplatePath(form, a.printTechnology)
                }).ToArray();
        }
    }
}
