/*
 * Holds document lists keyed by stage number and hands them out either one stage at a time or
 * merged into one list. Subclasses fill the dictionary in their constructors through the two
 * protected add methods, and the lookups never change it afterwards.
 */
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public abstract class DCDocumentsOrder
    {
        protected DCDocumentsOrder()
        {
            stagedDocumentOrderedLists = new Dictionary<int, DocumentOrderedList>();
        }

        public DocumentOrderedList GetDocumentsOfStage(int stageNumber)
        {
            // A stage with nothing registered gets a fresh empty list on each call, so lookups
            // never fail. Subclasses that use AddOrderedList store their list under key 0, so
            // asking them for stage 1 returns an empty list.
            return stagedDocumentOrderedLists.ContainsKey(stageNumber) ? stagedDocumentOrderedLists[stageNumber] : new DocumentOrderedList();
        }

        public DocumentOrderedList GetDocuments()
        {
            var documentOrderedList = new DocumentOrderedList();
            if(stagedDocumentOrderedLists.Count == 0)
            {
                return documentOrderedList;
            }
            if(stagedDocumentOrderedLists.Count == 1)
            {
                // With exactly one stage, the stored list object itself is returned, not a merged
                // copy.
                return stagedDocumentOrderedLists.First().Value;
            }
            // Groups are flattened in the dictionary's enumeration order, which is not sorted by
            // stage number. Each group is copied into the new list.
            foreach(var documentMatchGroup in stagedDocumentOrderedLists.SelectMany(stageOrderedList => stageOrderedList.Value))
            {
                documentOrderedList.AddDocumentsGroup(documentMatchGroup.ToArray());
            }
            return documentOrderedList;
        }

        protected void AddOrderedList(DocumentOrderedList orderedList)
        {
            // Dictionary.Add throws on a repeated key, so this can succeed only once, and only
            // while key 0 is unused.
            stagedDocumentOrderedLists.Add(0, orderedList);
        }

        protected void AddOrderedListToStage(int stageNumber, DocumentOrderedList orderedList)
        {
            stagedDocumentOrderedLists.Add(stageNumber, orderedList);
        }

        private readonly Dictionary<int, DocumentOrderedList> stagedDocumentOrderedLists;
    }
}
