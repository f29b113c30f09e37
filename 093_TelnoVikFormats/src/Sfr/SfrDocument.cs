/*
 * Holds a document of type Sfr as an integer and a list of property entries, with value equality:
 * Equals compares the integer, the fixed type and the lists via SetEquals, and GetHashCode
 * combines the same three so that equal documents hash alike.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Kontur.FormsClassification;

namespace TelnoVik.Formats.Sfr
{
    [Serializable]
    public class SfrDocument : IEquatable<SfrDocument>, IDocument
    {
        /// <summary>
        /// The list reference is kept as passed, with no null check.
        /// </summary>
        public SfrDocument(int gfv, List<PropEntry> additionalProperties)
        {
            Gfv = gfv;
            AdditionalProperties = additionalProperties;
        }
        
        [XmlElement]
        public int Gfv { get; }

        /// <summary>
        /// Fixed for every instance, so the DocType test in Equals always passes between two
        /// SfrDocuments.
        /// </summary>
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
            // The property lists are compared as sets of key and value pairs, as the other documents do.
            return Gfv == other.Gfv && DocType == other.DocType && AdditionalProperties.SetEquals(other.AdditionalProperties);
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
            // The exact type test means an instance of a subclass is never equal here, even with
            // matching values.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((SfrDocument)obj);
        }

        public override int GetHashCode()
        {
            // A null AdditionalProperties makes hashing throw, as it does Equals.
            return ((Gfv * 397 ^ (int)DocType) * 397) ^ AdditionalProperties.GetSetHashCode();
        }

        #endregion
    }
}
