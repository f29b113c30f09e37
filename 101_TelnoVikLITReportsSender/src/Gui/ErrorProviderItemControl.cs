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
            if(obj.GetType() != GetType())
                return false;
            return Equals((ErrorProviderItemControl)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiply by 397 wrap on overflow instead of throwing; both
                // fields feed the hash because Equals compares both.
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
            // The rule is not used here; an empty message makes the provider remove the icon
            // beside the control.
            errorProvider.SetError(control, message);
        }

        private readonly ErrorProvider errorProvider;
        private readonly Control control;
    }
}
