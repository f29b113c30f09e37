/*
 * Holds a named list of items that can inherit items from other named sets, listed in a
 * comma-separated extends value. Items are merged by equality. An incoming item equal to an
 * existing one is Equalized into it; otherwise a fresh T is added and Equalized. Normalize folds
 * the parents' items in before the set's own, but only once every parent is normalized, so sets
 * whose Normalize returns false must be retried later.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class ExtendableSet<T>
        where T : IEquatable<T>,
            ICloneable,
            IInitableFromXml,
            IEqualizeable<T>,
            new()
    {
        private List<T> items = new List<T>();

        public ExtendableSet(XmlElement element)
            : this(element.GetAttribute("name"), element.GetAttribute("extends"), ExtractChildren(element))
        {
        }

        public ExtendableSet(string name, string extends = null, List<T> items = null)
        {
            Name = name;
            if (extends == null)
                throw new ArgumentNullException("extends");
            // Splits on commas, then trims and drops blanks, so " a, ,b" gives ["a","b"]. A
            // missing extends attribute arrives as an empty string and gives no parents.
            Extends = new List<string>(extends.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries))
                .FindAll(n => !string.IsNullOrEmpty(n.Trim()))
                .ConvertAll(n => n.Trim());

            if (items != null)
                ExtendBy(items);
        }

        public string Name { get; }

        public List<string> Extends { get; }

        public bool IsNormalized { get; private set; }

        public List<T> GetClonedItems()
        {
            return GetClonedItems(items);
        }

        private static List<T> GetClonedItems(List<T> sourceItems)
        {
            return sourceItems.ConvertAll(item => (T) item.Clone());
        }

        public List<T> GetItems()
        {
            return items;
        }

        public bool Normalize(SetOfExtendableSets<T> sets)
        {
            if (IsNormalized)
                return true;

            // Returns false and changes nothing when any parent is unknown or not yet normalized.
            if (!Extends.TrueForAll(n => sets[n] != null && sets[n].IsNormalized))
                return false;

            var extendedItems = new List<T>();
            Extends.ForEach(n => Extend(extendedItems, sets[n].GetItems()));
            // Own items are applied last, so they override matching parent items. A later parent
            // in Extends overrides an earlier one.
            items = Extend(extendedItems, items);

            return IsNormalized = true;
        }

        private void ExtendBy(List<T> extensionItems)
        {
            Extend(items, extensionItems);
        }

        private static List<T> Extend(List<T> sourceItems, List<T> extensionItems)
        {
            foreach (var extensionItem in extensionItems)
            {
                var existingItem = sourceItems.Find(i => i.Equals(extensionItem));
                if (existingItem == null)
                {
                    existingItem = new T();
                    sourceItems.Add(existingItem);
                }
                existingItem.Equalize(extensionItem);
            }

            return sourceItems;
        }

        private static List<T> ExtractChildren(XmlElement element)
        {
            var result = new List<T>();

            // Each child element becomes one new T initialised from that element.
            foreach (XmlElement childElement in element.SelectNodes("*") ?? throw new Exception("Invalid XML"))
            {
                var item = new T();
                item.Init(childElement);
                result.Add(item);
            }

            return result;
        }
    }
}
