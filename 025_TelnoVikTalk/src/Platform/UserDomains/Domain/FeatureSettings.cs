/*
 * Holds two flags per feature, Available and Enabled, and reports a feature as active only when
 * both are true. The feature settings types derive from it. Modify changes only Enabled, while
 * SystemModify, Activate, SwitchOff, SoftSwitchOff and SetAvailable also change Available.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class FeatureSettings
    {
        public FeatureSettings()
        {
        }

        [JsonConstructor]
        public FeatureSettings(bool available, bool enabled)
        {
            Available = available;
            Enabled = enabled;
        }

        public static FeatureSettings Active
        {
            get { return new FeatureSettings(available: true, enabled: true); }
        }

        /// <summary>
        /// Available is false and Enabled is true, so IsActive is false. A later SetAvailable(true)
        /// makes it active without touching Enabled.
        /// </summary>
        public static FeatureSettings NotAvailable
        {
            get { return new FeatureSettings(available: false, enabled: true); }
        }

        public virtual bool Available { get; protected set; }

        public virtual bool Enabled { get; protected set; }

        public bool IsActive
        {
            get { return Available && Enabled; }
        }

        public virtual void Modify(bool enabled)
        {
            Enabled = enabled;
        }

        public virtual void SystemModify(FeatureSettings settings)
        {
            Available = settings.Available;
            Enabled = settings.Enabled;
        }

        public void Activate()
        {
            Available = true;
            Enabled = true;
        }

        public void SwitchOff()
        {
            Available = false;
            Enabled = false;
        }

        /// <summary>
        /// Clears only Available and keeps Enabled. If Enabled was true, SetAvailable(true) alone
        /// brings IsActive back to true.
        /// </summary>
        public void SoftSwitchOff()
        {
            Available = false;
        }

        public void SetAvailable(bool value)
        {
            Available = value;
        }
    }
}
