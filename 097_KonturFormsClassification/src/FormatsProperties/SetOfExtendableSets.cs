/*
 * Holds a list of named ExtendableSet<T> items and resolves them so each can be extended from
 * others in the same container. Sets come either from the element children of an XML element or
 * from a given list. The constructor normalizes them at once, so lookups by name through the
 * indexer, GetSet or GetSetItems see finished sets.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class SetOfExtendableSets<T>
        where T : IEquatable<T>, ICloneable, IInitableFromXml, IEqualizeable<T>,
        new()
    {
        public SetOfExtendableSets(XmlElement element) : this(ExtractChilds(element))
        {
        }

        public SetOfExtendableSets(List<ExtendableSet<T>> sets)
        {
            this.sets.AddRange(sets);

            Normalize();
        }

        public ExtendableSet<T> this[string name] => GetSet(name);
        
        public ExtendableSet<T> GetSet(string name)
        {
            // The first set with that name wins; an unknown name gives null, which GetSetItems
            // passes on.
            return sets.Find(s => s.Name == name);
        }

        public List<T> GetSetItems(string name)
        {
            return GetSet(name)?.GetItems();
        }

        /// <summary>
        /// Each pass normalizes every set not yet normalized, passing this container, then recurses
        /// with that pass's count. A pass that leaves as many pending sets as the one before
        /// throws: with 3 pending, then 1, then still 1, the third call sees 1 &gt;= 1. The default
        /// of -1 skips this check on the first call.
        /// </summary>
        public void Normalize(int dependenciesCountBefore = -1)
        {
            List<ExtendableSet<T>> notNormalizedSets = sets.FindAll(s => !s.IsNormalized);
            int count = notNormalizedSets.Count;
            if (count == 0)
            {
                return;
            }
            
            if (dependenciesCountBefore > 0 && count >= dependenciesCountBefore)
            {
                throw new InvalidOperationException("Not all the sets can be extended due to absence of the refered sets or cyclic dependence.");
            }

            foreach (var set in notNormalizedSets)
            {
                set.Normalize(this);
            }

            Normalize(count);
        }

        private readonly List<ExtendableSet<T>> sets = new List<ExtendableSet<T>>();

        private static List<ExtendableSet<T>> ExtractChilds(XmlElement element)
        {
            List<ExtendableSet<T>> sets = new List<ExtendableSet<T>>();
            // "*" selects only child elements, so text and comments between them are skipped.
            foreach (XmlElement child in element.SelectNodes("*") ??
                                         throw new Exception("Invalid XML"))
            {
                sets.Add(new ExtendableSet<T>(child));
            }
            return sets;
        }
    }
}
