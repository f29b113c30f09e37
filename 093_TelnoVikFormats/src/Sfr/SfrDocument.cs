using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Kontur.FormsClassification;

namespace TelnoVik.Formats.Sfr
{
    [Serializable]
    public class SfrDocument : IEquatable<SfrDocument>, IDocument
    {
        public SfrDocument(int gfv, List<PropEntry> additionalProperties)
        {
            Gfv = gfv;
            AdditionalProperties = additionalProperties;
        }
        
        [XmlElement]
        public int Gfv { get; }

        public DocumentType DocType => DocumentType.Sfr;

        [XmlArray] public List<PropEntry> AdditionalProperties { get; }

        #region BASIC METHODS

        public bool Equals(SfrDocument other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Static object.Equals treats two null lists as equal, and List<T> compares by
            // reference, so documents match only when they share one list instance.
            return Gfv == other.Gfv && DocType == other.DocType && Equals(AdditionalProperties, other.AdditionalProperties);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type match keeps a derived document from equalling a base one.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((SfrDocument)obj);
        }

        public override int GetHashCode()
        {
            // A null AdditionalProperties makes hashing throw, though Equals accepts it.
            return ((Gfv * 397 ^ (int)DocType) * 397) ^ AdditionalProperties.GetHashCode();
        }

        #endregion
    }
}
