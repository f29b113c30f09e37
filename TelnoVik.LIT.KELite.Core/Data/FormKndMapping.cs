using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>
    /// The tax forms the program's classification knows, by the name the user picks them by (the short name), each
    /// with the KND codes of its versions: the searches match a picked form by its codes.
    /// </summary>
    public class FormKndMapping
    {
        private const string kndProperty = "КНД";
        private static readonly Lazy<FormKndMapping> instance =
            new Lazy<FormKndMapping>(() => new FormKndMapping(KEContainer.Instance.Get<IClassificationProvider>()));

        public FormKndMapping(IClassificationProvider classificationProvider)
        {
            if (classificationProvider == null) throw new ArgumentNullException(nameof(classificationProvider));
            Forms = classificationProvider.Snapshot.Classification.Forms.Values
                                          .Where(form => form.IsFNSForm() && !string.IsNullOrEmpty(form.FormatProperties[kndProperty]))
                                          .GroupBy(form => form.ShortName)
                                          .ToDictionary(group => group.Key,
                                                        group => group.Select(form => form.FormatProperties[kndProperty]).Distinct().OrderBy(knd => knd).ToArray());
        }

        /// <summary>On the program's classification.</summary>
        public static FormKndMapping Instance => instance.Value;

        /// <summary>Form name to its KND codes.</summary>
        public IDictionary<string, string[]> Forms { get; }
    }
}
