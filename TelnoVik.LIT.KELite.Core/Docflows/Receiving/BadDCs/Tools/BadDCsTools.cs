// TelnoVik.LIT.KELite.Core.Docflows.Receiving.BadDCs.Tools: what the window of the docflows not received tells about one:
// whether it was received through the docflows list of the KELite API, and the names of its reports' forms.
using System;
using System.Linq;
using Kontur.FormsClassification.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;

namespace TelnoVik.LIT.KELite.Core.Docflows.Receiving.BadDCs.Tools
{
    public interface IDocflowReceivingTechnologyDetector
    {
        /// <summary>Whether docflows of the type (as the service names it) are received through the docflows list.</summary>
        bool WasReceivedUsingDocflowsList(string dcType);
    }

    public class DocflowReceivingTechnologyDetector : IDocflowReceivingTechnologyDetector
    {
        public bool WasReceivedUsingDocflowsList(string dcType) => KELiteDocflowTypes.FindDCType(dcType) != null;
    }

    public interface IGfvExtractor
    {
        /// <summary>The form versions of the reports of the docflow not received.</summary>
        int[] ExtractGFVsFrom(IBadDCInfo badDC);
    }

    public class GfvExtractor : IGfvExtractor
    {
        public int[] ExtractGFVsFrom(IBadDCInfo badDC) =>
            (badDC ?? throw new ArgumentNullException(nameof(badDC))) is BadDCInfo persisted ? persisted.Gfvs.Distinct().ToArray() : new int[0];
    }

    public interface IFormNameProvider
    {
        /// <summary>The names of the forms of the versions the classification knows, in their order.</summary>
        string[] GetFormNames(int[] gfvs);
    }

    public class FormNameProvider : IFormNameProvider
    {
        private readonly IClassificationProvider classificationProvider;

        public FormNameProvider(IClassificationProvider classificationProvider)
        {
            this.classificationProvider = classificationProvider ?? throw new ArgumentNullException(nameof(classificationProvider));
        }

        public string[] GetFormNames(int[] gfvs)
        {
            if (gfvs == null) throw new ArgumentNullException(nameof(gfvs));
            var classification = classificationProvider.Snapshot.Classification;
            return gfvs.Select(gfv => classification.TryGetForm(gfv, out var form) ? form.Name : null)
                       .Where(name => !string.IsNullOrEmpty(name))
                       .Distinct()
                       .ToArray();
        }
    }
}
