/*
 * Assembles the FSS reports section under the key "Fss" with DCType.Fss, wiring in its
 * organization filter, list, status filter, banner and stage-tree presentations.
 */
#region

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Fss;

#endregion

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
    public class FssDCPresentation : DCPresentation
    {
        public FssDCPresentation()
            : base("Fss",
                "Отчеты ФСС",
                DCType.Fss,
                true,
                true,
                new OrganizationFilterFssDCPresentation(),
                new DCListFssDCPresentation(),
                new StatusFilterViewFssDCPresentation(),
                new BannerViewFssDCPresentation(),
                new DCViewFssDCPresentation())
        {
        }

        /// <summary>
        /// Returns a new FssDescriptorsFactory on every call.
        /// </summary>
        public override IDescriptorsFactory GetFactory()
        {
            return new FssDescriptorsFactory();
        }
    }
}
