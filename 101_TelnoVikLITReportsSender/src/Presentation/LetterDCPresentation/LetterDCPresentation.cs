/*
 * Assembles the letter section of the UI. It registers the key "Letters", its caption and
 * DCType.Letter, and passes in the organisation filter, list, status filter, banner and
 * document-tree presentations. A new LetterDescriptorsFactory is created on each GetFactory call.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Letter;

namespace TelnoVik.LIT.ReportsSender.Presentation.LetterDCPresentation
{
    public class LetterDCPresentation : DCPresentation
    {
        public LetterDCPresentation()
            : base("Letters", "Письма", DCType.Letter, false, false, new OrganizationFilterLetterDCPresentation(),
                   new DCListLetterDCPresentation(), new StatusFilterViewLetterDCPresentation(),
                   new BannerViewLetterDCPresentation(), new DCViewLetterDCPresentation())
        {
        }

        public override IDescriptorsFactory GetFactory()
        {
            return new LetterDescriptorsFactory();
        }
    }
}
