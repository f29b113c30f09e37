/*
 * A filter that matches no descriptors itself and reports a count supplied from outside through
 * SetCount.
 */
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Views.StatusFilter
{
    internal class ArchiveFilter : Filter
    {
        private long count;

        public ArchiveFilter()
            : base("Архив", ReportsSenderImagesAccessor.Archive)
        {
        }

        public void SetCount(long archivedCount)
        {
            count = archivedCount;
        }


        public override bool Accepted(IDCViewDescriptor dc)
        {
            // Every descriptor is rejected, so the only figure this filter offers is the stored
            // count.
            return false;
        }

        public override long Count
        {
            get { return count; }
        }
    }
}
