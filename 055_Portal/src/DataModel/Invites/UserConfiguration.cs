/*
 * User-level invite settings with value equality and a readable text form. ShouldSetPassword is an
 * obsolete alias that reads and writes NeedUpregistration, so the two always hold the same value.
 * Equality compares NeedUpregistration, UpregistrationCustomizeId and NeedWizard and leaves
 * Requisites out, while ToString also lists every requisite entry.
 */
using System;
using System.Text;
using Portal.Requisites;

namespace Portal.DataModel.Invites
{
    public class UserConfiguration
    {
        public UserConfiguration()
        {
        }

        public UserConfiguration(UserConfiguration source)
        {
            // Both properties share one backing flag, so this sets NeedUpregistration to the value
            // the source holds.
            NeedUpregistration = ShouldSetPassword = source.NeedUpregistration || source.ShouldSetPassword;
            UpregistrationCustomizeId = source.UpregistrationCustomizeId;
            NeedWizard = source.NeedWizard;
            Requisites = source.Requisites;
        }

        [Obsolete("Use NeedUpregistration parameter.")]
        public bool ShouldSetPassword { get => NeedUpregistration; set => NeedUpregistration = value; }
        public bool NeedUpregistration { get; set; }
        public bool NeedWizard { get; set; }
        public string UpregistrationCustomizeId { get; set; }

        public Requisites.Requisites Requisites { get; set; }


        /// <summary>
        /// other must not be null here; the object overload checks for null before calling this
        /// one.
        /// </summary>
        public bool Equals(UserConfiguration other)
        {
            return NeedUpregistration == other.NeedUpregistration && UpregistrationCustomizeId == other.UpregistrationCustomizeId && NeedWizard == other.NeedWizard;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain UserConfiguration.
            if (obj.GetType() != GetType()) return false;
            return Equals((UserConfiguration)obj);
        }

        public override int GetHashCode()
        {
            return (NeedUpregistration, UpregistrationCustomizeId, NeedWizard, Requisites).GetHashCode();
        }

        public override string ToString()
        {
            return $"NeedUpregistration: {NeedUpregistration}, " + $"UpregistrationCustomizeId: {UpregistrationCustomizeId}, " + $"NeedWizard: {NeedWizard}, " + RequisitesToString();
        }

        /// <summary>
        /// Each entry is written as "key : value; " inside brackets. For example, one entry k with
        /// value v gives "Requisites: [ k : v; ]", and a null Requisites gives "Requisites: [ ]".
        /// </summary>
        private string RequisitesToString()
        {
            StringBuilder requisites = new StringBuilder();
            requisites.Append("Requisites: [ ");
            if (Requisites != null)
            {
                foreach (var entry in Requisites)
                {
                    requisites.Append(entry.Key + " : " + entry.Value + "; ");
                }
            }
            requisites.Append("]");
            return requisites.ToString();
        }
    }
}
