/*
 * Picks the form a stream contains by trying each form finder from FormFindersFactory in order.
 * The first finder that finds any forms decides the outcome, except that a first-found group 4
 * form under a finder other than FormatPropertiesFormFinder lets the loop move on. For group 4
 * under FormatPropertiesFormFinder, the file's 'version' property is matched against the forms'
 * versions. If no finder produces a result, ResolveFailedException is thrown.
 */
#region

using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Kontur.FormsClassification.Core.Resolver;
using Kontur.FormsClassification.Resolver.FileReaders;
using Vostok.Logging.Abstractions;

#endregion

namespace Kontur.FormsClassification.Resolver
{
    public class Resolver : IResolver
    {
        /// <summary>
        /// Both the file's and the forms' version strings are parsed as dates with this culture.
        /// </summary>
        private static readonly CultureInfo russianCulture = new CultureInfo("ru-RU");
        private readonly IClassification classification;

        private readonly ILog log;

        public Resolver(IClassification classification, ILog log)
        {
            this.classification = classification;
            this.log = log;
        }

        public Form Resolve(Stream stream, string scenarioName = null)
        {
            return ExtendResolve(stream, scenarioName).Form;
        }

        public Form Resolve(Stream stream, List<int> restrictions, string scenarioName = null)
        {
            return ExtendResolve(stream, restrictions, scenarioName).Form;
        }

        /// <summary>
        /// Overloads without restrictions pass null, which enables the group 4 version logic below.
        /// </summary>
        public ResolvingResult ExtendResolve(Stream stream, string scenarioName = null)
        {
            return ExtendResolve(stream, null, scenarioName);
        }

        public ResolvingResult ExtendResolve(Stream stream, List<int> restrictions, string scenarioName = null)
        {
            // The scenario name, when given, reaches the finders only through this context.
            var context = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(scenarioName))
                context.Add("scenario", scenarioName);

            foreach (var formFinder in FormFindersFactory.GetFormFinders(
                stream,
                StreamContentTypeSolver.Solve(stream),
                classification,
                context,
                log))
            {
                var foundForms = formFinder.FindAllForms(classification.Forms);
                var forms = foundForms.FirstOrDefault();
                // A finder that finds nothing just passes control to the next one.
                if (forms == null)
                    continue;

                var readerInfo = formFinder.GetUsedReaderInfo();
                var estimatedEncoding = readerInfo.EstimatedEncoding;
                var xmlDeclarationEncoding = readerInfo.XmlDeclarationEncoding;

                // The first found form is accepted outright when no restrictions are given and its
                // group is not 4, or when its Id is in the restrictions.
                if ((restrictions == null && forms.GroupId != 4)
                    || (restrictions != null && restrictions.Contains(forms.Id)))
                {
                    return new ResolvingResult(forms, estimatedEncoding, xmlDeclarationEncoding);
                }

                // With restrictions, the first finder with any match ends the search. A later
                // allowed form from this finder is returned; otherwise the exception is thrown and
                // later finders are never tried.
                if (restrictions != null)
                {
                    foreach (var form in foundForms)
                    {
                        if (restrictions.Contains(form.Id))
                            return new ResolvingResult(form, estimatedEncoding, xmlDeclarationEncoding);
                    }

                    throw new ResolveRestrictionException();
                }

                // Reached only without restrictions for a group 4 first form. Other finder types
                // fall through to the next finder.
                if (formFinder is FormatPropertiesFormFinder statFormatPropertiesFormFinder)
                {
                    var properties = statFormatPropertiesFormFinder.Properties;

                    var dateFromProperties = System.DateTime.MinValue;

                    var hasStatVersionProperty = properties.ContainsKey("version");
                    // A file without 'version', or with text that is not a date, leaves
                    // parsedStatVersion false.
                    var parsedStatVersion = hasStatVersionProperty
                                            && System.DateTime.TryParse(
                                                properties["version"],
                                                russianCulture,
                                                DateTimeStyles.None,
                                                out dateFromProperties);

                    var maxDate = System.DateTime.MinValue;
                    var minDate = System.DateTime.MinValue;
                    Form maxForm = null;
                    Form minForm = null;

                    foreach (var form in foundForms)
                    {
                        var dateFromForm = System.DateTime.MinValue;
                        var hasStatVersionAttribute = form.FormatProperties.ContainsKey("version");

                        // An exact string match wins before any date comparison.
                        if (hasStatVersionProperty && hasStatVersionAttribute
                                                   && properties["version"] ==
                                                   form.FormatProperties["version"])
                        {
                            return new ResolvingResult(form, estimatedEncoding, xmlDeclarationEncoding);
                        }

                        var parsedStatVersionForm = hasStatVersionAttribute && System.DateTime.TryParse(
                                                        form.FormatProperties["version"],
                                                        russianCulture,
                                                        DateTimeStyles.None,
                                                        out dateFromForm);

                        // Otherwise equal dates also win, so '1.1.2020' matches '01.01.2020'.
                        if (parsedStatVersion && parsedStatVersionForm && dateFromProperties == dateFromForm)
                        {
                            return new ResolvingResult(form, estimatedEncoding, xmlDeclarationEncoding);
                        }

                        if (parsedStatVersionForm)
                        {
                            // maxForm tracks the form with the latest version date.
                            if (maxForm == null || dateFromForm > maxDate)
                            {
                                maxDate = dateFromForm;
                                maxForm = form;
                            }

                            // minForm tracks the earliest form version later than the file's. For
                            // file 01.01.2020 and forms dated 2019, 2021 and 2022, minForm is the
                            // 2021 form.
                            if (parsedStatVersion && dateFromProperties < dateFromForm)
                            {
                                if (minForm == null || dateFromForm < minDate)
                                {
                                    minDate = dateFromForm;
                                    minForm = form;
                                }
                            }
                        }
                    }

                    // Without a usable file version, a single form lacking 'version' is preferred,
                    // then the latest-dated form, then the last found form.
                    if (!parsedStatVersion)
                    {
                        var formWithoutStatVersion = foundForms.Where(f => !f.FormatProperties.ContainsKey("version")).ToList();

                        if (formWithoutStatVersion.Count() == 1)
                            return new ResolvingResult(formWithoutStatVersion.First(), estimatedEncoding, xmlDeclarationEncoding);

                        return maxForm != null
                            ? new ResolvingResult(maxForm, estimatedEncoding, xmlDeclarationEncoding)
                            : new ResolvingResult(foundForms.Last(), estimatedEncoding, xmlDeclarationEncoding);
                    }

                    // No form has a parseable version, so the last found form is returned.
                    if (maxForm == null)
                    {
                        return new ResolvingResult(foundForms[foundForms.Count-1], estimatedEncoding, xmlDeclarationEncoding);
                    }

                    // minForm is non-null here because maxForm's date is later than the file's. In
                    // the example above, the 2021 form is returned.
                    if (dateFromProperties < maxDate)
                    {
                        return new ResolvingResult(minForm, estimatedEncoding, xmlDeclarationEncoding);
                    }

                    // The file's date is later than every known form version, for example
                    // 01.01.2023 against the 2022 form, so the exception carries the latest form's
                    // Id.
                    throw new ResolveStatVersionException(maxForm.Id);
                }
            }

            // Reached when every finder found nothing or fell through.
            throw new ResolveFailedException("Неизвестное содержимое файла");
        }
    }
}
