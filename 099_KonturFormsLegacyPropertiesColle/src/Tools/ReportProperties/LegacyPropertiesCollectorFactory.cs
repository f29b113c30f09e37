/*
 * Picks the properties collector for a form id gfv by testing classification predicates in a fixed
 * order, where the first match wins. When set at construction, the chosen collector is wrapped in
 * PropertiesCollectorWithBeforePreload, along with the presentation type, the classification data
 * and gfv. An id that no test matches raises FSDoesntSupportException.
 */
using JetBrains.Annotations;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Exceptions;
using Kontur.FormsClassification.Tools;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties
{
    public class LegacyPropertiesCollectorFactory : ILegacyPropertiesCollectorFactory
    {
        /// <summary>
        /// Fixed at construction; decides whether every collector returned is wrapped.
        /// </summary>
        private readonly bool needBeforePreload;

        public LegacyPropertiesCollectorFactory(bool needBeforePreload = false)
        {
            this.needBeforePreload = needBeforePreload;
        }

        /// <summary>
        /// presentationType only reaches the wrapper, so it has no effect when needBeforePreload is
        /// false.
        /// </summary>
        [NotNull]
        public IHlPropertiesCollector GetCollector([NotNull] int gfv, [NotNull] IClassificationSnapshot classificationSnapshot, LegacyPresentationType presentationType = LegacyPresentationType.InnerFuf)
        {
            var legacyPropertiesCollector = GetLegacyPropertiesCollector(gfv, classificationSnapshot);
            if (!needBeforePreload)
            {
                return legacyPropertiesCollector;
            }

            var collectorWithBeforePreload = new PropertiesCollectorWithBeforePreload(legacyPropertiesCollector, presentationType, classificationSnapshot.ClassificationTrash, gfv);
            return collectorWithBeforePreload;
        }

        /// <summary>
        /// Order matters because several predicates can hold for the same gfv, and earlier tests
        /// shadow later ones.
        /// </summary>
        [NotNull]
        private static IHlPropertiesCollector GetLegacyPropertiesCollector([NotNull] int gfv, [NotNull] IClassificationSnapshot classificationSnapshot)
        {
            var classificationTrash = classificationSnapshot.ClassificationTrash;
            
            // Only non-format-3 NDS forms stop here; a format 3 one falls through to the later
            // tests, including IsFormat3InFS and IsFormat3.
            if (classificationTrash.IsNds2015Attachment(gfv) || classificationTrash.IsNdsDeclaration(gfv))
            {
                if (!classificationTrash.IsFormat3(gfv))
                    return new NdsPropertiesCollector(gfv, classificationSnapshot);
            }
            // A stat form never reaches the later tests: it gets either the F5 or the stat
            // collector.
            if (classificationTrash.IsStatForm(gfv))
            {
                if (classificationTrash.IsBuhStatActualForm(gfv))
                    return new F5PropertiesCollector(gfv, classificationSnapshot);
                return new StatPropertiesCollector(gfv, classificationSnapshot);
            }
            if (classificationTrash.IsNotificationBank(gfv))
                return new NotificationBankPropertiesCollector(gfv, classificationSnapshot);
            // These branches match on the id returned by IdHelperCore.GetGF rather than on a
            // predicate.
            if (IdHelperCore.GetGF(gfv) == 111600)
                return new AnswerOnClaimPropertiesCollector(gfv, classificationSnapshot);
            if (IdHelperCore.GetGF(gfv) == 111400)
                return new JournalAccountInvoicePropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsFstForm(gfv))
                return new FstPropertiesCollector(gfv, classificationSnapshot);
            if (IdHelperCore.GetGF(gfv) == 106200)
                return new RequestCUPropertiesCollector(gfv, classificationSnapshot);
            if (IdHelperCore.GetGF(gfv) == 1603500)
                return new DemandPropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsRarForm(gfv))
                return new RarPropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsAlcForm(gfv))
                return new AlcPropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsFssForm(gfv))
                return new FssPropertiesCollector(gfv, classificationSnapshot);
            // The warrant test comes before the broader representation test at 531, which maps to
            // F5PropertiesCollector.
            if (classificationTrash.IsRepresentationWarrant(gfv))
                return new WarrantPropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsAttachmentWithTwoTitles(gfv))
                return new TwoTitlesPropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsRepresentation(gfv))
                return new F5PropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.Is0409192(gfv))
                return new Form0409192PropertiesCollector(gfv, classificationSnapshot);
            // Format 5 accounting reports are caught before the plain format 5 test at 543.
            if (classificationTrash.IsFormat5(gfv) && classificationTrash.IsBuhOtch(gfv))
                return new BuhOtchPropertiesCollector(gfv, classificationSnapshot);
            // 2-NDFL forms with a variant id below 3 get the old collector; all other 2-NDFL forms
            // fall to the next test.
            if (classificationTrash.Is2Ndfl(gfv) && IdHelperCore.GetVariantId(gfv) < 3)
                return new OldNdfl2PropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.Is2Ndfl(gfv))
                return new Ndfl2PropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsFormat4(gfv))
                return new F4PropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsFormat5(gfv))
                return new F5PropertiesCollector(gfv, classificationSnapshot);
            // The in-FS format 3 test precedes the general format 3 test, so those forms get the
            // XML collector.
            if (classificationTrash.IsFormat3InFS(gfv))
                return new F3XmlPropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsFormat3(gfv))
                return new F3PropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsIonForm(gfv))
                return new IonPropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsCustomsForm(gfv))
                return new CustomsPropertiesCollector(gfv, classificationSnapshot);
            if (classificationTrash.IsRpnForm(gfv))
                return new RpnPropertiesCollector(gfv, classificationSnapshot);
            // Reached only when no test matched; the exception carries an empty message, gfv and
            // the snapshot's classification.
            throw new FSDoesntSupportException("", gfv, classificationSnapshot.Classification);
        }
    }
}
