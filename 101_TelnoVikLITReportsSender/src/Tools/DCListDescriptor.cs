/*
 * Wraps a map from DCType to lists of view descriptors and answers queries over it: a flat list of
 * all descriptors, unread counts per type, emptiness and a per-type summary text. The dictionary
 * passed in is kept by reference, so every query reflects the caller's current lists.
 * GetCountersText takes type titles from the presentation factory and unread numbers from
 * GetUnreadCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    internal class DCListDescriptor : IDCListDescriptor
    {
        public DCListDescriptor([NotNull] IDictionary<DCType, IList<IDCViewDescriptor>> dcs, [NotNull]IDCPresentationFactory dcPresentationFactory)
        {
            if (dcs == null)
                throw new ArgumentNullException("dcs");
            if (dcPresentationFactory == null)
                throw new ArgumentNullException("dcPresentationFactory");
            this.dcPresentationFactory = dcPresentationFactory;
            DCs = dcs;
        }

        #region IDCListDescriptor Members
        [NotNull]public IList<IDCViewDescriptor> GetAggregatedDCsList()
        {
            // A new list is filled by appending each type's descriptors in dictionary enumeration
            // order. The descriptors themselves are the same objects held in the map.
            var agregatedDCs = new List<IDCViewDescriptor>();
            foreach (var dcAndDCList in DCs)
                agregatedDCs.AddRange(dcAndDCList.Value);
            return agregatedDCs;
        }

        public bool HasUnread()
        {
            return DCs.Keys.Any(dcType => GetUnreadCount(dcType) > 0);
        }

        /// <summary>
        /// Возвращает количество документов заданного типа в непрочитанном состоянии
        /// </summary>
        public int GetUnreadCount(DCType dcType)
        {
            // A type missing from the map counts as zero unread, as does a type with an empty
            // list.
            if (!DCs.TryGetValue(dcType, out var dcDescriptors))
                return 0;
            return dcDescriptors.Count(dc => !dc.IsRead);
        }

        /// <summary>
        /// Проверяет, содержит ли список ДО
        /// </summary>
        public bool IsEmpty
        {
            // All returns true for a map with no keys, so an empty map also reports empty.
            get { return DCs.Values.All(dcs => dcs.Count == 0); }
        }

        /// <summary>
        /// Получает строковое представление количества ДО по типам ДО, которые содержат ДО
        /// </summary>
        public string GetCountersText()
        {
            var counterTextBuilder = new StringBuilder();
            foreach (var kvp in DCs)
            {
                var amount = kvp.Value.Count;
                if (amount == 0)
                    continue;
                var dcType = kvp.Key;
                var dcTypeTitle = dcPresentationFactory.Get(dcType).Title.ToLowerFirstChar();
                var unreadAmount = GetUnreadCount(dcType);
                // Example for a type with 5 documents: 0 unread gives the plain count line, and 2
                // unread adds "of them unread - 2". With 5 unread the line switches to the "unread
                // … 5" wording. Types with no documents were skipped above and add no line.
                if (unreadAmount == 0)
                    counterTextBuilder.Append($"  - {dcTypeTitle} в количестве {amount} шт.");
                else if (unreadAmount > 0 && unreadAmount < amount)
                    counterTextBuilder.Append($"  - {dcTypeTitle} в количестве {amount} шт., из них непрочитанные - {unreadAmount} шт.");
                else if (unreadAmount == amount)
                    counterTextBuilder.Append($"  - непрочитанные {dcTypeTitle} в количестве {unreadAmount} шт.");
                else
                    throw new InvalidOperationException("Получено недопутимое значение счетчика непрочитанных ДО.");
                // Every written line ends with a newline, so a non-empty result ends with one, and
                // a map with only empty lists yields an empty string.
                counterTextBuilder.Append(Environment.NewLine);
            }
            return counterTextBuilder.ToString();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Коллекция ДО, где первый параметр - ДО, а второй - список элементов
        /// </summary>
        [NotNull]
        public IDictionary<DCType, IList<IDCViewDescriptor> > DCs { get; private set; }
        #endregion // Properties

        #region Fields
        private readonly IDCPresentationFactory dcPresentationFactory;
        #endregion // Fields
    }
}
