/*
 * Pairs an inspection code with its title for display, with value equality over both strings, so
 * instances built separately compare and hash alike.
 */
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public class PfrInspectionPresentation
    {
        public bool Equals(PfrInspectionPresentation other)
        {
            if(ReferenceEquals(null, other))
                return false;
            if(ReferenceEquals(this, other))
                return true;
            return Equals(other.Code, Code) && Equals(other.Title, Title);
        }

        public override bool Equals(object obj)
        {
            if(ReferenceEquals(null, obj))
                return false;
            if(ReferenceEquals(this, obj))
                return true;
            if(obj.GetType() != typeof(PfrInspectionPresentation))
                return false;
            return Equals((PfrInspectionPresentation)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null parts hash as 0; the code hash is multiplied by 397 before the XOR, so
                // swapping code and title usually yields a different hash.
                return ((Code != null ? Code.GetHashCode() : 0) * 397) ^ (Title != null ? Title.GetHashCode() : 0);
            }
        }

        public PfrInspectionPresentation(string code, string title)
        {
            Code = code;
            Title = title;
        }

        /// <summary>
        /// Code and title are joined by one space, e.g. code "A" and title "B" give "A B".
        /// </summary>
        public override string ToString()
            => Code + " " + Title;

        public string Code { get; set; }
        public string Title { get; set; }
    }
}
