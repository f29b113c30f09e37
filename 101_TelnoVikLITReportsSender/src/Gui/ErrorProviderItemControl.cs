/*
 * Adapts a WinForms ErrorProvider and one control to the ErrorControl contract. SetError passes
 * the message to the provider for that control and records the failing rule, which WrongRule then
 * reports. Equality and hashing depend only on the provider and control pair, so two wrappers over
 * the same pair count as equal in sets or dictionaries.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class ErrorProviderItemControl : ErrorControl
    {
        #region Equality members

        public override bool Equals(object obj)
        {
            if(ReferenceEquals(null, obj))
                return false;
            if(ReferenceEquals(this, obj))
                return true;
            // An exact type match is required, so a subclass instance never equals a base
            // instance.
            if(obj.GetType() != GetType())
                return false;
            return Equals((ErrorProviderItemControl)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The null-safe hashes are combined with a 397 multiplier, and unchecked lets the
                // product wrap on overflow instead of throwing.
                return((errorProvider != null ? errorProvider.GetHashCode() : 0) * 397) ^ (control != null ? control.GetHashCode() : 0);
            }
        }

        private bool Equals(ErrorProviderItemControl other)
        {
            return Equals(errorProvider, other.errorProvider) && Equals(control, other.control);
        }

        #endregion

        public ErrorProviderItemControl(ErrorProvider errorProvider, Control control)
        {
            this.errorProvider = errorProvider;
            this.control = control;
        }

        public override void SetError(ErrorRule rule, string message)
        {
            // An empty message makes the provider remove the icon beside the control; the rule is
            // kept only while a message shows, so WrongRule returns null once the error is cleared.
            errorProvider.SetError(control, message);
            wrongRule = string.IsNullOrEmpty(message) ? null : rule;
        }

        public override ErrorRule WrongRule => wrongRule;

        private readonly ErrorProvider errorProvider;
        private readonly Control control;
        private ErrorRule wrongRule;
    }
}
