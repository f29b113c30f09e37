/*
 * Dot-separated resource mask in which a "*" part matches any single part. IsMatch compares the
 * two masks part by part and requires the same number of parts. The | operator merges two masks
 * into one that fits both, or returns null when a concrete part conflicts. Equality and hashing
 * use the mask text only, so two Resource objects built from the same string are equal.
 */
using System;
using System.Linq;
using System.Text;

namespace Portal.DataModel.Permissions
{
    public class Resource
    {
        public string[] Parts { get; }
        public string Mask { get; }

        public Resource(string mask)
        {
            // Null or empty masks are rejected, so Parts always has at least one element.
            if (string.IsNullOrEmpty(mask))
                throw new ArgumentNullException("mask");
            Mask = mask;
            Parts = Mask.Split('.');
        }

        public bool IsMatch(string compareTo)
        {
            if (compareTo == null)
                return false;

            var comparingParts = compareTo.Split('.');
            if (comparingParts.Length != Parts.Length)
                return false;

            // Only this mask's parts act as wildcards, so a "*" inside compareTo must match
            // literally. For example, "1.*" matches "1.77" but not "1" or "1.77.2".
            return !Parts.Where((t, i) => t != "*" && t != comparingParts[i]).Any();
        }

        public bool IsMatch(Resource resource)
        {
            if (resource == null)
                return false;
            return IsMatch(resource.Mask);
        }

        public bool Equals(Resource obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj.Mask, Mask);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact Resource type, so instances of derived types never compare equal.
            if (obj.GetType() != typeof(Resource))
                return false;
            return Equals((Resource)obj);
        }

        public override int GetHashCode()
        {
            return (Mask == null) ? 0 : Mask.GetHashCode();
        }

        public override string ToString()
        {
            return Mask;
        }

        /// <summary>
        /// Returns null if either side is null. A wildcard on one side takes the other side's part,
        /// equal parts are kept, and differing concrete parts give null. When one mask has more
        /// parts, its remaining parts are appended unchanged. For example, "1.*" | "*.77" gives
        /// "1.77", "1" | "1.5.6" gives "1.5.6", and "1.2" | "1.3" gives null.
        /// </summary>
        public static Resource operator |(Resource A, Resource B)
        {
            if (A == null || B == null)
                return null;
            var builder = new StringBuilder();
            for (var i = 0; i < Math.Max(A.Parts.Length, B.Parts.Length); ++i)
            {
                if (i >= A.Parts.Length)
                    return new Resource(builder.Append('.').Append(string.Join(".", B.Parts, i, B.Parts.Length - i)).ToString());
                if (i >= B.Parts.Length)
                    return new Resource(builder.Append('.').Append(string.Join(".", A.Parts, i, A.Parts.Length - i)).ToString());
                if (A.Parts[i] == "*")
                    builder.Append(i == 0 ? "" : ".").Append(B.Parts[i]);
                else if (B.Parts[i] == "*" || A.Parts[i] == B.Parts[i])
                    builder.Append(i == 0 ? "" : ".").Append(A.Parts[i]);
                else
                    return null;
            }
            return new Resource(builder.ToString());
        }
    }
}
