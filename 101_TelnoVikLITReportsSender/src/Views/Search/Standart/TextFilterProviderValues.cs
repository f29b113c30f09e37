/*
 * TextFilter whose items come from the data provider rather than a fixed list. It starts empty.
 * Each time the provider is activated, it reads the distinct values of its fields on a thread-pool
 * thread. It then rebuilds the items through the synchronization context, which keeps the combo
 * box work off the worker thread. A failed query is swallowed and leaves the current items in
 * place.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public class TextFilterProviderValues : TextFilter
    {
        [NotNull]
        private readonly ISynchronizationContext synchronizationContext;
        [NotNull]
        private readonly SearchDataProvider searchDataProvider;

        public TextFilterProviderValues([NotNull] SearchDataProvider searchDataProvider, [NotNull] ISynchronizationContext synchronizationContext, ComboBox comboBox, string anyItemName, LikeCase likeCase, LikeMode likeMode, params Field[] fields)
            : base(comboBox, new string[] { }, anyItemName, likeCase, likeMode, fields)
        {
            if (searchDataProvider == null)
            {
                throw new ArgumentNullException("searchDataProvider");
            }
            if (synchronizationContext == null)
            {
                throw new ArgumentNullException("synchronizationContext");
            }
            this.searchDataProvider = searchDataProvider;
            this.synchronizationContext = synchronizationContext;
            searchDataProvider.Activated += searchDataProvider_Activated;
        }

        void searchDataProvider_Activated(Data.IDCDataProvider dataProvider)
        {
            // The query runs on a pool thread so activation does not wait for the database.
            ThreadPool.QueueUserWorkItem(delegate
                                             {
                                               try
                                               {
                                                 var values = searchDataProvider.GetDistinctValuesFor(fields);
                                                 // Init touches the ComboBox, so it is passed through
                                                 // synchronizationContext instead of running on the
                                                 // pool thread.
                                                 synchronizationContext.Send(delegate
                                                 {
                                                     // Init rebuilds all aliases, so aliases added
                                                     // earlier through Commit are dropped and the
                                                     // selection returns to index 0.
                                                     Init(values);
                                                 });
                                               }
                                               catch (Exception)
                                               {
                                                   // The list keeps its current values when the query fails.
                                               }
                                             }
                );
        }
    }
}
