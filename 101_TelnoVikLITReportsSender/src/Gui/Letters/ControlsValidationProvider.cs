/*
 * Keeps, for each registered control, a validator and two callbacks, one for the normal state and
 * one for the warning state. ValidateAll runs each validator and applies the matching callback
 * through UpdateControlState. UpdateControlState can also be called directly to force a state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    internal class ControlsValidationProvider
    {
        /// <summary>
        /// Registering the same control twice throws, because Dictionary.Add rejects duplicate
        /// keys.
        /// </summary>
        public void Add([NotNull] Control control,
                        [NotNull] Action<Control> onNormalState,
                        [NotNull] Action<Control> onWarningState,
                        [NotNull] Func<Control, bool> validate)
        {
            dictionary.Add(control, new ValidatationParams(onNormalState, onWarningState, validate));
        }

        /// <summary>
        /// Controls that were never registered are ignored.
        /// </summary>
        public void UpdateControlState([NotNull] Control control, 
                                       ControlState state)
        {
            ValidatationParams validationParams;
            if(dictionary.TryGetValue(control, out validationParams))
            {
                if(state == ControlState.NormalState)
                    validationParams.OnNormalState(control);
                if(state == ControlState.WarningState)
                    validationParams.OnWarningState(control);
            }
        }

        /// <summary>
        /// The loop never stops early: every control is validated and gets its state updated even
        /// after a failure. The result is true only if all validators pass, and it is also true
        /// when no controls are registered. For example, results of true, false, true give false,
        /// and all three controls are updated.
        /// </summary>
        public bool ValidateAll()
        {
            var result = true;
            foreach(var kvp in dictionary)
            {
                var control = kvp.Key;
                var validationResult = kvp.Value.Validate(control);
                UpdateControlState(control, validationResult ? ControlState.NormalState : ControlState.WarningState);
                result &= validationResult;
            }
            return result;
        }

        [NotNull]
        private readonly Dictionary<Control, ValidatationParams> dictionary = new Dictionary<Control, ValidatationParams>();

        public enum ControlState
        {
            NormalState,
            WarningState
        }

        /// <summary>
        /// Gives names to the three tuple items: the normal callback, the warning callback and the
        /// validator.
        /// </summary>
        private class ValidatationParams : KELiteTuple<Action<Control>, Action<Control>, Func<Control, bool>>
        {
            public ValidatationParams(Action<Control> onNormalState, Action<Control> onWarningState, Func<Control, bool> validate)
                : base(onNormalState, onWarningState, validate)
            {
            }

            public Action<Control> OnNormalState { get { return Item1; } }
            public Action<Control> OnWarningState { get { return Item2; } }
            public Func<Control, bool> Validate { get { return Item3; } }
        }
    }
}
