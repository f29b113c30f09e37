/*
 * Immutable value object for an organization's warrant choice: optional file content, the need
 * state (Yes, No or Server) and the warrant address kept as a string. Equality and hashing cover
 * all three parts.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public class WarrantInfo : IEquatable<WarrantInfo>
    {
        public WarrantInfo(byte[] warrantContent, NeedWarrantState needWarrantState, Uri warrantUri)
        {
            WarrantContent = warrantContent;
            NeedWarrantState = needWarrantState;
            // warrantUri must not be null here, since ToString is called on it.
            WarrantUrl = warrantUri.ToString();
        }

        public bool Equals(WarrantInfo other)
        {
            if(ReferenceEquals(null, other))
                return false;
            if(ReferenceEquals(this, other))
                return true;
            // The content array is compared with object.Equals, which for arrays compares
            // references, so two infos holding equal bytes in separate arrays are unequal;
            // GetHashCode likewise uses the array's reference-based hash, keeping the two
            // consistent.
            return Equals(other.WarrantContent, WarrantContent) && Equals(other.NeedWarrantState, NeedWarrantState) && Equals(other.WarrantUrl, WarrantUrl);
        }

        public override bool Equals(object obj)
        {
            if(ReferenceEquals(null, obj))
                return false;
            if(ReferenceEquals(this, obj))
                return true;
            if(obj.GetType() != typeof(WarrantInfo))
                return false;
            return Equals((WarrantInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = (WarrantContent != null ? WarrantContent.GetHashCode() : 0);
                result = (result * 397) ^ NeedWarrantState.GetHashCode();
                result = (result * 397) ^ (WarrantUrl != null ? WarrantUrl.GetHashCode() : 0);
                return result;
            }
        }

        public byte[] WarrantContent { get; }
        public NeedWarrantState NeedWarrantState { get; }
        public string WarrantUrl { get; }
    }
}
