/*
 * Tests the two ways the main window narrows docflows by status. The status tree's stat report
 * filters are filled in memory with four docflows, one per status. They are then checked for
 * membership, for titles carrying the unread count and for the change event when a docflow is
 * read. FSS docflows are saved to the temporary database and selected with the database expression
 * built from the search page's status combo box. Each test gets its own temporary core and
 * container, disposed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Fss;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.Search.FssReport;
using TelnoVik.LIT.ReportsSender.Views.StatusFilter;
using Tests.KELiteCore;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>
    /// The main window's lists: the left panel's status tree narrows the docflows of a kind to a node's statuses (and
    /// its unread ones), and the search page's status choice narrows the docflows found in the database.
    /// </summary>
    public class ListsTests : IDisposable
    {
        private readonly TemporaryCore core = new TemporaryCore();
        private readonly Container container;

        public ListsTests()
        {
            TestDisplay.Ensure();
            container = core.Container;
        }

        public void Dispose()
        {
            core.Dispose();
        }

        [Fact]
        public void StatusTreeNarrowsTheDocflowsToANodesStatusesAndItsUnreadOnes()
        {
            var factory = new StatReportDescriptorsFactory();
            var fresh = factory.Create(new StatReportDC {StatusEnum = StatReportDCStatus.New});
            var sent = factory.Create(new StatReportDC {StatusEnum = StatReportDCStatus.Sent, SendTime = DateTime.UtcNow});
            var delivered = factory.Create(new StatReportDC {StatusEnum = StatReportDCStatus.Delivered, SendTime = DateTime.UtcNow, IsRead = true});
            var processed = factory.Create(new StatReportDC {StatusEnum = StatReportDCStatus.Processed, SendTime = DateTime.UtcNow});
            var all = new[] {fresh, sent, delivered, processed};
            // Picks the "Переданные" node, its child that accepts the sent docflow, and the unread
            // node whose header matches that child.
            var transferred = StatReportStatusFilters.Descriptions.Single(description => description.Filter.GetHeaderTitle() == "Переданные").Filter;
            var sentLeaf = StatReportStatusFilters.Descriptions.Single(description => description.Parent == transferred && description.Filter.Accepted(sent)).Filter;
            var unreadSent = StatReportStatusFilters.Unread.Single(filter => filter.GetHeaderTitle() == sentLeaf.GetHeaderTitle());
            foreach (var filter in new[] {StatReportStatusFilters.All, transferred, sentLeaf, unreadSent})
            {
                // The filters are static, so each is cleaned before filling and then holds only
                // this test's docflows.
                filter.CleanUp();
                filter.FilterArrayNew(all);
            }

            Assert.Equal(4, ((Filter)StatReportStatusFilters.All).Count);
            // "Переданные" covers sent and delivered, not new or processed.
            Assert.Equal(new[] {sent.Id, delivered.Id}.OrderBy(id => id), ((Filter)transferred).DCs.Select(dc => dc.Id).OrderBy(id => id));
            Assert.Equal(new[] {sent.Id}, ((Filter)sentLeaf).DCs.Select(dc => dc.Id));
            // Of the two docflows in this node, only the sent one is unread, since the delivered
            // one has IsRead set; hence the count 1.
            Assert.Equal("Переданные (1)", transferred.GetTitle());

            // Read now: the unread node lets it go and tells of it; the sent node keeps it.
            var told = new List<IFilter>();
            unreadSent.Changed += told.Add;
            // FilterArray re-checks this single docflow against each filter now that it is read.
            sent.IsRead = true;
            unreadSent.FilterArray(sent);
            sentLeaf.FilterArray(sent);
            Assert.False(unreadSent.Contains(sent));
            Assert.True(sentLeaf.Contains(sent));
            // Only the unread node lost a docflow, so it alone raises Changed.
            Assert.Equal(new[] {unreadSent}, told);
            // The header title carries no count.
            Assert.Equal("Переданные", transferred.GetHeaderTitle());
        }

        [Fact]
        public void SearchByStatusNarrowsTheDocflowsFoundToTheChosenGroup()
        {
            var created = Save(FssDCStatus.Created);
            var sent = Save(FssDCStatus.Sent);
            var delivered = Save(FssDCStatus.Delivered);
            var accepted = Save(FssDCStatus.Accepted);
            using (var comboBox = new ComboBoxUserFriendly<FssDCStatus>())
            {
                var filter = new FssDCStatusFilter(comboBox);

                // The default is the "any" caption, which adds no condition, so all four saved
                // docflows come back.
                filter.SelectDefault();
                Assert.Equal("любой", comboBox.Text);
                Assert.Equal(new[] {created, sent, delivered, accepted}.OrderBy(id => id), Find(filter));

                // The created docflow falls in none of the groups; "Переданные" takes the sent and
                // the delivered ones.
                Choose(comboBox, "Переданные");
                Assert.Equal(new[] {sent, delivered}.OrderBy(id => id), Find(filter));
                Choose(comboBox, "Полученные");
                Assert.Equal(new[] {delivered}, Find(filter));
                Choose(comboBox, "Обработанные");
                Assert.Equal(new[] {accepted}, Find(filter));
            }
        }

        /// <summary>
        /// The docflow is saved in a committed session so that the separate session in Find reads
        /// it back.
        /// </summary>
        private Guid Save(FssDCStatus status)
        {
            var dc = new FssDC {StatusEnum = status};
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(dc);
            return dc.Id;
        }

        private IList<Guid> Find(FssDCStatusFilter filter)
        {
            using (var session = container.Get<ISessionContainerFactory>().GetSessionContainer())
            {
                // Every descriptor found must be an FSS one; the ids come back sorted, so the
                // asserts compare sets.
                var found = new FssDescriptorsFactory().SelectAll(session.Get<INHibernateService>(), null, filter.GetDbExpression());
                Assert.All(found, descriptor => Assert.IsAssignableFrom<IFssDCViewDescriptor>(descriptor));
                return found.Select(descriptor => descriptor.Id).OrderBy(id => id).ToList();
            }
        }

        private static void Choose(ComboBoxUserFriendly<FssDCStatus> comboBox, string caption)
        {
            // Captions are trimmed before matching; a caption not found gives index -1, which
            // clears the selection.
            comboBox.SelectedIndex = comboBox.Items.Cast<object>().Select(item => item.ToString().Trim()).ToList().IndexOf(caption);
        }
    }
}
