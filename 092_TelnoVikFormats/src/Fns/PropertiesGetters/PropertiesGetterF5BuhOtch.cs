/*
 * Adds accounting-report attachment names and section values to the F5 property set. Each value is
 * read through the requisite reader and stored under a BuhOtchAttachmentFilenameKey constant, or
 * under the literal Okpo key. All of them are appended after the base entries are built.
 */
using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification.Core;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public class PropertiesGetterF5BuhOtch : PropertiesGetterF5
    {
        public PropertiesGetterF5BuhOtch(IClassificationProvider classificationProvider, Stream content, int gfv,
                                         AbstractReportingPeriodReader pr)
            : base(classificationProvider, content, gfv, pr)
        {
        }

        public PropertiesGetterF5BuhOtch(IClassificationProvider classificationProvider, IRequisitesReader reader, int gfv, AbstractReportingPeriodReader pr) : base(classificationProvider, reader, gfv, pr)
        {
        }

        protected override HashSet<PropEntry> GetAdditionalProperties()
        {
            // Base entries come first, so the F5 signer, warrant and sender properties are in
            // place before the attachment keys are appended.
            var entries = base.GetAdditionalProperties();
            // These entries use Add rather than AddIfSignificant, so an absent element still
            // produces its key with a null value.
            entries.Add(new PropEntry(BuhOtchAttachmentFilenameKey.ExplanatoryNote,
                                      reader.Read("ПояснЗап@НаимФайлПЗ") ?? // "Пояснения к бухгалтерской отчетности"
                                      reader.Read("Пояснения@НаимФайлПЗ") // "Пояснительная записка"
                           ));
            entries.Add(new PropEntry(BuhOtchAttachmentFilenameKey.AuditReport,
                                      reader.Read("АудитЗакл@НаимФайлАЗ")));
            entries.Add(new PropEntry(BuhOtchAttachmentFilenameKey.AuditingUnionsStatement,
                                      reader.Read("ЗаявСХПр@НаимФайлЗСХП")));
            entries.Add(new PropEntry("Okpo",
                                      reader.Read("СвНП@ОКПО")));

            // The remaining entries read bare element paths with no attribute part and store
            // whatever the reader returns for each section under its attachment key.
            entries.Add(new PropEntry(BuhOtchAttachmentFilenameKey.Annotation,
                                      reader.Read("ПримечСтр")));

            entries.Add(new PropEntry(BuhOtchAttachmentFilenameKey.EquityChange,
                                      reader.Read("ОтчИзмКап")));
            entries.Add(new PropEntry(BuhOtchAttachmentFilenameKey.CashFlow,
                                      reader.Read("ОтчПотДенСр")));

            entries.Add(new PropEntry(BuhOtchAttachmentFilenameKey.Clarification,
                                      reader.Read("ПояснСтр")));

            entries.Add(new PropEntry(BuhOtchAttachmentFilenameKey.MeansForActivities,
                                      reader.Read("ОтчДвСрОбУстДеят")));
            return entries;
        }
    }
}
