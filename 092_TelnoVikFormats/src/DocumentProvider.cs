/*
 * Builds a typed document from collected property entries, choosing the builder by the family that
 * the classification data assigns to the gfv. TryGetDocument converts the entries to a
 * NameValueCollection and tries the stat, FSS, FNS and SFR builders in that order, returning the
 * first non-null result. Each builder checks its family through the ClassificationTrash of the
 * provider's current snapshot. A null form is tolerated: the names and KND are then passed on as
 * null.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using JetBrains.Annotations;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using TelnoVik.Formats.Fns.PropertiesGetters;
using TelnoVik.Formats.Fss;
using TelnoVik.Formats.Sfr;
using TelnoVik.Formats.Stat;

namespace TelnoVik.Formats
{
    public class DocumentProvider : IDocumentProvider
    {
        public DocumentProvider(IClassificationProvider classificationProvider)
        {
            this.classificationProvider = classificationProvider;
        }

        [CanBeNull]
        public IDocument TryGetDocument(IEnumerable<PropEntry> properties, int gfv, [CanBeNull] Form form)
        {
            var nvc = properties.ToNameValueCollection();
            // The order decides which builder handles a gfv that matches more than one family.
            // With a null form, the KND lookup is skipped and null is passed.
            return (IDocument)TryGetStatDocument(gfv, form?.Name, form?.ShortName, nvc) ??
                   TryGetFssDocument(gfv, form?.Name, form?.ShortName, nvc) ??
                   TryGetFnsDocument(gfv, form?.Name, form?.ShortName, form?.FormatProperties["КНД"], nvc) ??
                   TryGetSfrDocument(gfv, nvc);
        }

        [CanBeNull]
        public StatDocument TryGetStatDocument(int gfv, [CanBeNull] string formName, [CanBeNull] string shortFormName, [NotNull] NameValueCollection properties)
        {
            // The snapshot is read on every call, so the choice follows whatever classification
            // data is current at that moment.
            var trash = classificationProvider.Snapshot.ClassificationTrash;
            if (trash.IsStatForm(gfv))
            {
                // Stat forms marked BuhStat-actual go to FlashBuhStatPropertiesGetter; all other
                // stat forms go to FlashStatPropertiesGetter.
                if (!trash.IsBuhStatActualForm(gfv))
                    return FlashStatPropertiesGetter.GetDocument(gfv, formName, shortFormName, properties);
                return FlashBuhStatPropertiesGetter.GetDocument(gfv, formName, shortFormName, properties);
            }
            return null;
        }

        [CanBeNull]
        public FssDocument TryGetFssDocument(int gfv, [CanBeNull] string formName, [CanBeNull] string shortFormName, [NotNull] NameValueCollection properties)
        {
            var trash = classificationProvider.Snapshot.ClassificationTrash;
            if (trash.IsFssForm(gfv))
                return FlashFssPropertiesGetter.GetDocument(gfv, formName, shortFormName, properties);
            return null;
        }

        [CanBeNull]
        public IFnsDocument TryGetFnsDocument(int gfv, [CanBeNull] string formName, [CanBeNull] string shortFormName, [CanBeNull] string knd, [NotNull] NameValueCollection properties)
        {
            // Checks run in a fixed order and the first match wins: Format4 (without 2-NDFL),
            // warrant, 2-NDFL, NDS 2015 attachment, Format5, ION, then Format3. A gfv that is both
            // Format4 and a warrant therefore goes to the F4 getter.
            var trash = classificationProvider.Snapshot.ClassificationTrash;
            if (trash.IsFormat4(gfv) && !trash.Is2Ndfl(gfv))
                return FlashF4PropertiesGetter.GetDocument(gfv, formName, shortFormName, knd, properties);
            if (trash.IsSomeWarrant(gfv))
                return new FlashWarrantPropertiesGetter().GetDocument(gfv, formName, shortFormName, knd, properties);
            if (trash.Is2Ndfl(gfv))
                return new Flash2NdflPropertiesGetter().GetDocument(gfv, formName, shortFormName, knd, properties);
            if (trash.IsNds2015Attachment(gfv))
                return new FlashAttachmentsNdsPropertiesGetter().GetDocument(gfv, formName, shortFormName, knd, properties);
            if (trash.IsFormat5(gfv))
            {
                if (IsNds504(gfv))
                    return new FlashNdsPropertiesGetter().GetDocument(gfv, formName, shortFormName, knd, properties);
                return new FlashF5PropertiesGetter().GetDocument(gfv, formName, shortFormName, knd, properties);
            }
            if (trash.IsIonForm(gfv))
                return new FlashIonPropertiesGetter(trash).GetDocument(gfv, properties);
            if (trash.IsFormat3(gfv))
                return new FlashF3PropertiesGetter(trash).GetDocument(gfv, formName, shortFormName, knd, properties);
            return null;
        }

        [CanBeNull]
        private IDocument TryGetSfrDocument(int gfv, NameValueCollection properties)
        {
            if (!classificationProvider.Snapshot.ClassificationTrash.IsSfrForm(gfv))
                return null;
            // A "Gfv" entry comes first, followed by every key of the collection. A key with
            // several values yields them joined by commas, as the NameValueCollection indexer
            // returns them.
            var entries = new List<PropEntry>
                {
                    new PropEntry("Gfv", gfv.ToString())
                };
            entries.AddRange(properties.AllKeys.Select(x => new PropEntry(x, properties[x])));
            return new SfrDocument(gfv, entries);
        }

        /// <summary>
        /// The test requires group 1, format 10 and variant 12 or higher. For example, variant 11
        /// of that format goes to FlashF5PropertiesGetter instead.
        /// </summary>
        private static bool IsNds504(int gfv)
        {
            return IdHelperCore.GetGroupId(gfv) == 1 &&
                   IdHelperCore.GetFormatId(gfv) == 10 &&
                   IdHelperCore.GetVariantId(gfv) >= 12;
        }

        private readonly IClassificationProvider classificationProvider;
    }
}
