/*
 * Holds a list of validation rules. Each rule ties one or more watched controls to a wrongness
 * test, a message and a control where an ErrorProvider shows the error. CheckRules() clears every
 * shown error and then shows only the first failing rule, in the order the rules were added.
 * CheckRules(Control) re-checks just the rules watching that one control. IsOK tests all rules
 * without showing anything. When Enabled is false every check passes and nothing new is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace TelnoVik.LIT.ReportsSender.Gui
{
    internal class ErrorProviderDecorator
    {
        private readonly ErrorProvider errorProvider;
        private bool enabled = true;
        private readonly List<ErrorRule> rules = new List<ErrorRule>();

        public ErrorProviderDecorator(ErrorProvider errorProvider)
        {
            this.errorProvider = errorProvider;
        }

        /// <summary>
        /// The same control is both watched for changes and used to display the error icon.
        /// </summary>
        public void AddRule(Control control, Func<bool> isWrong, string message)
        {
            AddRule(control, control, isWrong, message);
        }

        public void AddRule(Control viewControl, Control changedControl, Func<bool> isWrong, string message)
        {
            rules.Add(new ErrorRule(changedControl, isWrong, message, new ErrorProviderItemControl(errorProvider, viewControl), ValidationType.All));
        }

        public void AddRule(Control viewControl, IEnumerable<Control> changedControl, Func<bool> isWrong, string message)
        {
            rules.Add(new ErrorRule(changedControl, isWrong, message, new ErrorProviderItemControl(errorProvider, viewControl), ValidationType.All));
        }
        public bool CheckRules()
        {
            errorProvider.Clear();
            // Errors are cleared before the Enabled check, so calling this while disabled still
            // wipes any shown errors.
            if(!Enabled)
                return true;

            var firstWrongRule = rules.FirstOrDefault(rule => rule.IsWrong);
            if(firstWrongRule != null)
            {
                firstWrongRule.ShowError();
                return false;
            }
            return true;
        }

        public void Clear()
        {
            errorProvider.Clear();
        }

        public void CheckRules(Control changedControl)
        {
            if(!Enabled)
                return;
            // Only this control's rules have their errors cleared, so errors of other rules stay
            // visible. At most one of this control's rules is then shown.
            var changedControlRules = rules.FindAll(rule => rule.ChangedControls.Contains(changedControl));
            changedControlRules.ForEach(rule => rule.ClearError());
            var firstWrongRule = changedControlRules.FirstOrDefault(rule => rule.IsWrong);
            if(firstWrongRule != null)
            {
                firstWrongRule.ShowError();
                return;
            }
        }

        public bool IsOK()
        {
            return !Enabled || rules.All(rule => !rule.IsWrong);
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
    }
}
