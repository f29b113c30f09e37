/*
 * Builds the gfv-to-period dictionary that Sppfd uses from the periodbegin, periodend, description
 * and reason properties of every form in the classification. A form is left out when neither date
 * parses or when its gfv has no file name, so later lookups treat it as unknown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Kontur.FormsClassification.Exceptions;
using Kontur.FormsClassification.Trash;
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification
{
    internal static class SppfdReader
    {
        /// <summary>
        /// Dates are parsed with Russian culture, so day.month.year text such as 01.04.2021 reads
        /// as 1 April.
        /// </summary>
        private static readonly CultureInfo russianCulture = new CultureInfo("ru-RU");
        
        public static Dictionary<int, FormPeriod> ReadFromFormProperties(IClassification classification, IClassificationTrash classificationTrash, ILog log)
        {
            var periods = new Dictionary<int, FormPeriod>();

            foreach (var keyValue in classification.Forms)
            {
                var gfv = keyValue.Key;
                var item = keyValue.Value;

                var periodbeginParseResult = DateTime.TryParse(
                    item.Properties["periodbegin"], russianCulture, DateTimeStyles.None, out var periodBegin);

                var periodendParseResult = DateTime.TryParse(
                    item.Properties["periodend"], russianCulture, DateTimeStyles.None, out var periodEnd);

                if (!periodendParseResult && !periodbeginParseResult)
                    continue;
                
                // A failed begin parse leaves periodBegin at DateTime.MinValue, while a failed end
                // parse is set to DateTime.MaxValue, so a single known date gives a half-open
                // period.
                if (!periodendParseResult)
                    periodEnd = DateTime.MaxValue;

                var description = item.Properties["description"];
                var reason = item.Properties["reason"];

                try
                {
                    var allFormsFileName = classificationTrash.GetFileName(gfv);
                    periods[gfv] = new FormPeriod(allFormsFileName,
                                    description, periodBegin, periodEnd, reason);
                }
                catch (UnknownGFVException ex)
                {
                    // Only this one form is skipped; the loop goes on with the rest.
                    log.Warn($"Can't find FileName by gfv '{gfv}'. Exception {ex}");
                }
                
            }

            return periods;
        }
    }
}
