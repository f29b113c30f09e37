/*
 * Validates WinForms input through a list of rules. Each rule pairs a predicate with the controls
 * whose changes trigger it, a message and an error display. CustomErrorProvider stores the rules.
 * A check picks the relevant rules and groups them by error display, then lets only the first
 * failing rule of each group show its message and clears displays where none fails. ErrorRule
 * holds one rule and runs its predicate again on each IsWrong read. How a message actually appears
 * is left to the IErrorControl implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class CustomErrorProvider
    {
        /// <summary>
        /// Shortcut that creates a new label under the control, adds it to the control's parent and
        /// uses it as the rule's error display with ValidationType.All, so the control must already
        /// have a parent.
        /// </summary>
        public void AddRule(Control control, Func<bool> isWrong, string message)
        {
            AddRule(control, isWrong, message, CreateLabelControl(control));
        }

        public void AddRule(Control control, Func<bool> isWrong, Func<string> createErrorMessage, Control labelControl, ValidationType validationType = ValidationType.All)
        {
            rules.Add(new ErrorRule(control, isWrong, createErrorMessage, new LabelError(labelControl), validationType));
        }

        public void AddRule(Control control, Func<bool> isWrong, string message, Control labelControl, ValidationType validationType = ValidationType.All)
        {
            rules.Add(new ErrorRule(control, isWrong, message, new LabelError(labelControl), validationType));
        }

        /// <summary>
        /// Rule triggered by a change in any of several controls; these sequence overloads always
        /// use ValidationType.All.
        /// </summary>
        public void AddRule<TControl>(IEnumerable<TControl> changedControls, Func<bool> isWrong, string message, Label label) where TControl : Control
        {
            rules.Add(new ErrorRule(changedControls.Cast<Control>(), isWrong, message, new LabelError(label), ValidationType.All));
        }

        public void AddRule<TControl>(IEnumerable<TControl> changedControls, Func<bool> isWrong, Func<string> createMessage, Label label) where TControl : Control
        {
            rules.Add(new ErrorRule(changedControls.Cast<Control>(), isWrong, createMessage, new LabelError(label), ValidationType.All));
        }

        /// <summary>
        /// Checks every rule regardless of validation type, showing or clearing messages, then
        /// returns true only if no rule fails; the result comes from a second evaluation of each
        /// predicate.
        /// </summary>
        public bool CheckRules()
        {
            CheckRules(rules, true);
            return rules.TrueForAll(rule => !rule.IsWrong);
        }

        /// <summary>
        /// Rechecks only the rules tied to this control whose type is Enter or None, and shows
        /// their errors.
        /// </summary>
        public void CheckRules(Control changedControl)
        {
            CheckRules(changedControl, true, ValidationType.Enter);
        }

        /// <summary>
        /// Quiet check that never shows a new message: it only clears displays whose matched rules
        /// all pass or whose shown rule is no longer the first failing one.
        /// </summary>
        public void CheckRulesIsOK(Control changedControl, ValidationType validationType)
        {
            CheckRules(changedControl, false, validationType);
        }

        private void CheckRules(Control changedControl, bool showErrors, ValidationType validationType)
        {
            // Example: a rule of type All is picked when validationType is All but not when it is
            // Enter, while a None rule is picked for any type.
            var rulesMatched = rules.FindAll(rule => rule.IsMatchValidation(validationType) && rule.ChangedControls.Contains(changedControl));
            CheckRules(rulesMatched, showErrors);
        }

        private void CheckRules(IList<ErrorRule> rulesMatched, bool showErrors)
        {
            // Keys are error displays; each value is the first failing rule for that display, or
            // null when all its matched rules pass.
            var rulesGrouped = GroupRulesAndCheck(rulesMatched);

            foreach (var item in rulesGrouped)
            {
                var rule = item.Value;
                if (rule == null)
                {
                    // No matched rule for this display fails, so it is cleared in both modes.
                    item.Key.SetError(null, "");
                    continue;
                }

                if (!showErrors)
                {
                    var errorControl = rule.ErrorControl;
                    var wrongRule = errorControl.WrongRule;
                    // Clears only when the display currently shows a different rule; if it already
                    // shows this failing rule, the message stays.
                    if (wrongRule != null && !ReferenceEquals(rule, wrongRule))
                        errorControl.SetError(null, "");
                }
                else
                {
                    rule.ShowError();
                }
            }
        }

        /// <summary>
        /// Predicates run in the order rules were added and stop at the first failure in each
        /// group, so earlier rules take priority for a shared display.
        /// </summary>
        private Dictionary<IErrorControl, ErrorRule> GroupRulesAndCheck(IList<ErrorRule> rules)
        {
            return rules
                .GroupBy(rule => rule.ErrorControl).ToDictionary(
                    controlRules => controlRules.Key,
                    controlRules => controlRules.FirstOrDefault(rule => rule.IsWrong));
        }

        [NotNull]
        private Label CreateLabelControl(Control control)
        {
            // The label is placed left-aligned, 2 pixels below the control: a control at (10, 20)
            // with height 23 gets a label at (10, 45).
            var parent = control.Parent;
            var label = new Label {AutoSize = true, Anchor = AnchorStyles.Top | AnchorStyles.Left};
            parent.Controls.Add(label);
            var location = control.Location;
            label.Location = new System.Drawing.Point(location.X, location.Y + control.Height + 2);
            return label;
        }

        /// <summary>
        /// Insertion order decides which failing rule's message a shared display shows.
        /// </summary>
        private readonly List<ErrorRule> rules = new List<ErrorRule>();
    }

    public abstract class ErrorControl : IErrorControl
    {
        public abstract void SetError(ErrorRule rule, string message);
        public abstract ErrorRule WrongRule { get; }
    }

    /// <summary>
    /// Every constructor funnels into the last one, and fixed messages are wrapped in a lambda so
    /// display code always calls createErrorMessage.
    /// </summary>
    public class ErrorRule
    {
        public ErrorRule(Control changedControl, Func<bool> isWrongPredicate, string errorMessage, IErrorControl errorControl, ValidationType validationType = ValidationType.All)
            : this(new[] {changedControl}, isWrongPredicate, () => errorMessage, errorControl, validationType)
        {
        }

        public ErrorRule(Control changedControl, Func<bool> isWrongPredicate, Func<string> createErrorMessage,
                         IErrorControl errorControl, ValidationType validationType = ValidationType.All)
            : this(new[] {changedControl}, isWrongPredicate, createErrorMessage, errorControl, validationType)
        {
        }

        public ErrorRule(IEnumerable<Control> changedControls, Func<bool> isWrongPredicate, string errorMessage,
                         IErrorControl errorControl, ValidationType validationType = ValidationType.All)
            : this(changedControls, isWrongPredicate, () => errorMessage, errorControl, validationType)
        {
        }

        public ErrorRule(IEnumerable<Control> changedControls, Func<bool> isWrongPredicate,
            Func<string> createErrorMessage, IErrorControl errorControl, ValidationType validationType = ValidationType.All)
        {
            ChangedControls = changedControls;
            this.isWrongPredicate = isWrongPredicate;
            this.createErrorMessage = createErrorMessage;
            this.validationType = validationType;
            ErrorControl = errorControl;
        }

        public bool IsMatchValidation(ValidationType someValidationType)
        {
            // None matches any requested type; any other value, including All, matches only the
            // identical type.
            return validationType == ValidationType.None || someValidationType == validationType;
        }

        public void ShowError()
        {
            // Shows the message when the predicate fails and an empty string otherwise, so the
            // message factory runs only when needed.
            ErrorControl.SetError(this, IsWrong ? createErrorMessage() : "");
        }

        public void ClearError()
        {
            ErrorControl.SetError(this, "");
        }

        /// <summary>
        /// Not cached: each read calls the predicate, so it reflects the current state of the
        /// controls.
        /// </summary>
        public bool IsWrong => isWrongPredicate();
        public IEnumerable<Control> ChangedControls { get; private set; }
        public IErrorControl ErrorControl { get; private set; }

        private readonly ValidationType validationType;
        private readonly Func<string> createErrorMessage;
        private readonly Func<bool> isWrongPredicate;
    }
}
