/*
 * Base class holding two flags per feature, Available and Enabled; a feature counts as active only
 * when both are true. Modify touches only Enabled, SystemModify copies both flags from another
 * instance, and the switch helpers set them directly.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class FeatureSettings
    {
        public FeatureSettings()
        {
        }

        public FeatureSettings(bool available, bool enabled)
        {
            Available = available;
            Enabled = enabled;
        }

        public static FeatureSettings Active => new(true, true);

        /// <summary>
        /// Available false, Enabled true: IsActive is false, yet SetAvailable(true) alone makes it
        /// active. As with Active, each read returns a new instance.
        /// </summary>
        public static FeatureSettings NotAvailable => new(false, true);

        public virtual bool Available { get; protected set; }

        public virtual bool Enabled { get; protected set; }

        public bool IsActive => Available && Enabled;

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
        /// Keeps Enabled as it was, so a later SetAvailable(true) restores the earlier active
        /// state; SwitchOff clears both flags instead.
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
