/*
 * Holds one XML element's attributes as a name-to-value dictionary. Items can be read from XML,
 * compared by their attribute pairs, cloned, and made equal to another item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class SetItem : IEquatable<SetItem>, ICloneable, IInitableFromXml, 
        IEqualizeable<SetItem>
    {
        public SetItem()
        {
        }
        
        public SetItem(XmlElement element)
        {
            Init(element);
        }
        
        /// <summary>
        /// The clone takes the source's dictionary reference, so the clone and the source share one
        /// Attributes instance.
        /// </summary>
        private SetItem(SetItem setItem)
        {
            Init(setItem.Attributes);
        }

        public Dictionary<string, string> Attributes { get; private set; }

        public object Clone()
        {
            return new SetItem(this);
        }
        
        /// <summary>
        /// As with the clone, the other item's dictionary is taken by reference.
        /// </summary>
        public virtual void Equalize(SetItem instance)
        {
            Init(instance);
        }
        
        /// <summary>
        /// Equal when both hold the same number of pairs and every pair of this item appears in the
        /// other; a null other yields false because the count is then compared against null.
        /// </summary>
        public virtual bool Equals(SetItem other)
        {
            return Attributes.Count == other?.Attributes.Count && 
                   !Attributes.Except(other.Attributes).Any();
        }

        public void Init(XmlElement element)
        {
            Attributes = new Dictionary<string, string>();
            foreach (XmlAttribute attribute in element.Attributes)
            {
                Attributes.Add(attribute.Name, attribute.Value);
            }
        }

        private void Init(Dictionary<string, string> attributes)
        {
            Attributes = attributes;
        }

        private void Init(SetItem instance)
        {
            Attributes = instance.Attributes;
        }
    }
}
